/*
 * Runtime record of the current round, read and written through one asset by GameController, the
 * hunt modes and UIManager. Unity does not serialize auto-properties, so these values are not
 * saved into the asset.
 */
using TELLETOR.Managment.GameMode;
using UnityEngine;

namespace TELLETOR.States
{
    [CreateAssetMenu(fileName = "GameStatistics", menuName = "ScriptableObjects/GameStatistics", order = 1)]
    public class GameStatistics : ScriptableObject
    {
        public enum GameStatistic
        {
            Score
        }

        public int score { get; set; }
        public float currentTime { get; set; }
        public float duration { get; set; }
        public GameState gameState {get; set;}
        public int inputPressed { get; set; }

        /// <summary>
        /// Zeroes the counters and times; gameState is left unchanged.
        /// </summary>
        public void Reset()
        {
            score = 0;
            currentTime = 0.0f;
            duration = 0.0f;
            inputPressed = 0;
        }
    }
}
