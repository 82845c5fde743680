/*
 * Each frame, switches the in-game, summary and credits canvases from the game state stored in
 * GameStatistics and fills them from that asset. During play it shows the score, a time bar and an
 * input hint that fades once the player has steered enough. At the end it shows the catch turned
 * into food with the BaseGameplaySettings figures, or the credits, and keeps keyboard focus on a
 * summary button unless the pointer is over UI. The public methods toggle credits and hand restart
 * and quit to GameController.
 */
using DG.Tweening;
using TELLETOR.Managment;
using TELLETOR.Managment.GameMode;
using TELLETOR.States;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TELLETOR.Managment
{
    public class UIManager : MonoBehaviour
    {
        [Header("General")]
        public GameStatistics gameStatistics;
        public BaseGameplaySettings gameplaySettings;
        public Image overlay;

        [Header("Ingame Panel")]
        public Canvas ingamePanel;
        public GraphicRaycaster ingameRaycaster;

        public TextMeshProUGUI scoreText;
        public Image timeImage;
        public CanvasGroup inputInfo;

        [Header("Summary Panel")]
        public Canvas summaryPanel;
        public GraphicRaycaster summaryRaycaster;

        public TextMeshProUGUI summaryScoreText;
        public TextMeshProUGUI summaryFoodInfoText;
        public Button[] summaryButtons;

        [Header("Credits Panel")]
        public Canvas creditsPanel;
        public GraphicRaycaster creditsRaycaster;
        public TextMeshProUGUI versionNumber;
        public Button creditsButton;

        /// <summary>
        /// Set by ShowCredits; while true the End screen shows credits instead of the summary.
        /// </summary>
        private bool creditsActive;

        private EventSystem eventSystem;
        /// <summary>
        /// Seconds left before the End screen manages focus.
        /// </summary>
        private float eventsystemUnblockTime;

        private void Awake()
        {
            eventSystem = EventSystem.current;
            // Overlay starts opaque and fades out over half a second; skipped in the editor.
            if (!Application.isEditor)
            {
                overlay.color = new Color(overlay.color.r, overlay.color.g, overlay.color.b, 1.0f);
                overlay.DOFade(0.0f, 0.5f);
            }
            versionNumber.text = Application.version;
        }

        private void Update()
        {
            // Everything hidden and input off; the 0.2-second focus delay is armed for the next
            // End screen.
            if(gameStatistics.gameState == GameMode.GameState.Undefined)
            {
                ingamePanel.enabled = summaryPanel.enabled = creditsPanel.enabled = false;
                eventSystem.enabled = false;
                eventsystemUnblockTime = 0.2f;
            }
            else if (gameStatistics.gameState == GameMode.GameState.Game)
            {
                creditsPanel.enabled = summaryPanel.enabled = false;
                ingamePanel.enabled = true;

                scoreText.text = $"{gameStatistics.score}";
                // Fraction of the round elapsed, clamped to 0..1.
                timeImage.fillAmount = Mathf.Clamp01(gameStatistics.currentTime / gameStatistics.duration);
                // The alpha checks start a fade only from fully shown or fully hidden, so a tween
                // is not restarted every frame; the hint hides once inputPressed reaches 3.
                if(gameStatistics.inputPressed > 2 && inputInfo.alpha > 0.99f)
                    inputInfo.DOFade(0.0f, 0.5f);
                else if(gameStatistics.inputPressed < 3 && inputInfo.alpha < 0.01f)
                    inputInfo.DOFade(1.0f, 0.5f);
            }
            else if (gameStatistics.gameState == GameMode.GameState.End)
            {
                ingamePanel.enabled = false;

                // Credits replace the summary; the early return skips the food text and focus code
                // below.
                if (creditsActive)
                {
                    ingamePanel.enabled = false;
                    summaryPanel.enabled = false;
                    creditsPanel.enabled = true;
                    eventSystem.SetSelectedGameObject(creditsButton.gameObject);
                    return;
                }

                // Turns input back on after the Undefined state disabled it.
                eventSystem.enabled = true;

                creditsPanel.enabled = false;
                summaryPanel.enabled = true;

                summaryScoreText.text = $"{gameStatistics.score}";
                // With preyToDayFactor 0.1 and foodPerDayPreditor 1, a score of 12 gives 1.2 food,
                // 1.2 days and 10 preys per day, so the full message shows; a score of 5 gives 0.5
                // and the hungry message.
                var totalFood = gameStatistics.score * gameplaySettings.preyToDayFactor;
                var totalDays = (gameStatistics.score * gameplaySettings.preyToDayFactor) / gameplaySettings.foodPerDayPreditor;
                var totalPreys = gameplaySettings.foodPerDayPreditor / gameplaySettings.preyToDayFactor;
                if (gameStatistics.score > 0 && totalFood >= gameplaySettings.foodPerDayPreditor)
                {
                    summaryFoodInfoText.text = $"{gameplaySettings.preditorName} is full with {totalFood.ToString("0.00")}kg.\r\n" +
                        $"That is enough for {totalDays.ToString("0.00")}x {gameplaySettings.preditorName}!\r\n" +
                        $"(One {gameplaySettings.preditorName} eats ~{gameplaySettings.foodPerDayPreditor}kg / {totalPreys.ToString("0")}x {gameplaySettings.preyName} per day)";
                }
                else
                {
                    summaryFoodInfoText.text = $"{gameplaySettings.preditorName} is still hungry, try again!\r\n" +
                        $"You hunted {totalFood.ToString("0.00")}kg.\r\n" +
                        $"(One {gameplaySettings.preditorName} eats ~{gameplaySettings.foodPerDayPreditor}kg / ~{totalPreys.ToString("0")}x {gameplaySettings.preyName} per day)";
                }

                // Focus is left alone until the delay has run out.
                if (eventsystemUnblockTime > 0.0f)
                {
                    eventsystemUnblockTime -= Time.deltaTime;
                    return;
                }

                var buttonFocused = false;

                // While the pointer is over UI, the selection is cleared and nothing else is done
                // this frame.
                if (eventSystem.IsPointerOverGameObject())
                {
                    eventSystem.SetSelectedGameObject(null);
                    return;
                }

                if (eventSystem.currentSelectedGameObject != null)
                {
                    for (int i = 0; i < summaryButtons.Length; i++)
                    {
                        // Compared by instance ID; a selection that is not a summary button falls
                        // back to the first one.
                        if (summaryButtons[i].gameObject.GetInstanceID() == eventSystem.currentSelectedGameObject.GetInstanceID())
                        {
                            buttonFocused = true;
                            break;
                        }
                    }
                }

                if (!buttonFocused)
                    eventSystem.SetSelectedGameObject(summaryButtons[0].gameObject);
            }
        }

        public void ShowCredits(bool show)
        {
            creditsActive = show;
        }

        public void Restart()
        {
            GameController.Restart();
        }

        public void Quit()
        { 
            GameController.Quit();
        }
    }
}
