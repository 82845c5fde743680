/*
 * Per-scene driver that builds the chosen hunt mode and steps it through three states: Init
 * initializes and moves to Game; Game calls Loop until the mode reports finished or Cancel is
 * pressed, then deinitializes and moves to End; End waits for the static restart flag. The state
 * is copied into GameStatistics each frame for the UI to read.
 */
using TELLETOR.States;
using UnityEngine;

namespace TELLETOR.Managment.GameMode
{
    public class GameController : MonoBehaviour
    {
        /// <summary>
        /// Static, so UIManager can request a restart without a reference; the End state consumes
        /// it.
        /// </summary>
        public static bool requestRestart;

        public GameMode gameMode;
        public BaseSceneSettings sceneSettings;
        public BaseGameplaySettings gameplaySettings;
        public GameStatistics gameStatistics;

        private GameState gameState;
        private BaseGameMode gameModeReference;

        void Awake()
        {
            CreateGameMode();
            gameState = GameState.Init;
        }

        private void CreateGameMode()
        {
            // A value with no case leaves gameModeReference null.
            switch (gameMode)
            {
                case GameMode.MouseHunt:
                    gameModeReference = new MouseHuntGameMode(sceneSettings, gameplaySettings, gameStatistics);
                    break;
                case GameMode.FishHunt:
                    gameModeReference = new FishHuntGameMode(sceneSettings, gameplaySettings, gameStatistics);
                    break;
            }
        }

        public void StartGame()
        {
            gameState = GameState.Init;
        }

        void Update()
        {
            switch (gameState)
            {
                case GameState.Init:
                    gameModeReference.Initialize();
                    gameState = GameState.Game;
                    break;

                case GameState.Game:
                    gameModeReference.Loop(Time.deltaTime);
                    // GetButtonDown fires once per press, ending the round early.
                    if (gameModeReference.IsFinished() || Input.GetButtonDown("Cancel"))
                    {
                        gameModeReference.Deinitialize();
                        gameState = GameState.End;
                    }
                    break;

                case GameState.End:
                    // Clearing the flag here makes one request produce one restart.
                    if (requestRestart)
                    {
                        gameState = GameState.Init;
                        requestRestart = false;
                    }
                    break;
            }

            gameStatistics.gameState = gameState;
        }

        private void OnDrawGizmos()
        {
            // Awake does not run in edit mode, so the mode is rebuilt on each gizmo draw.
            if (Application.isPlaying == false)
                CreateGameMode();

            gameModeReference.DrawGizmos(sceneSettings, gameplaySettings);
        }

        public static void Restart()
        {
            requestRestart = true;
        }

        public static void Quit()
        {
            Application.Quit();
        }
    }
}
