/*
 * Runs the heads-up bar of a drawing level, showing the level number, remaining lines, ink fill
 * bar, star zones and world flag. Start caches the helpers and subscribes to the gameplay events
 * of GamePlayManagerTools, and each event sets an animator trigger. Starting the game and
 * consuming a line also refresh the text and the star-zone layout. Ink evaluation drops stars as
 * the manager's maxStarsToEarn falls and updates the fill bar. A scene with no gameplay disables
 * the bar, and the cheat button pauses drawing and opens the cheat modal.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.lantavik.travelchef
{
    /// <summary>
    /// Guarantees the GetComponent call in Start finds the gameplay tools on this object.
    /// </summary>
    [RequireComponent(typeof(GamePlayManagerTools))]
    public class TopBar : MonoBehaviour
    {
        [Header("Debug ----------------------")]
        private bool debugMode = false;

        [Header("REFERENCES ----------------------")]
        public string levelPrefix = "Level ";
        public Text numberOfLinesText;
        public Text levelText;
        public Image fillBarImage;
        public Image worldFlagImage;
        public string starLostSound = string.Empty;
        public DOTweenAnimation starLostAnimation;
        public RectTransform star1BlockRect;
        public DOTweenAnimation star1Animation;
        public RectTransform star2BlockRect;
        public DOTweenAnimation star2Animation;
        public RectTransform star3BlockRect;
        public DOTweenAnimation star3Animation;

        public TCCheatGameModal cheatModal;

        [Header("DO NOT SET ----------------------")]
        private TravelChefGameManager gameManager;
        private GamePlayManagerTools gamePlayManagerTools;
        private Animator animator;
        private WorldLevelScriptableObject levelConfig;
        /// <summary>
        /// These flags make each star's loss animation and sound play once, although OnEvaluateInk
        /// runs on every evaluation.
        /// </summary>
        private bool star1Lost = false;
        private bool star2Lost = false;
        private bool star3Lost = false;

        void Start()
        {
            gameManager = TravelChefGameManager.instance;
            gamePlayManagerTools = this.GetComponent<GamePlayManagerTools>();
            // The level config is read once here; UpdateUI and the star anchors depend on it.
            levelConfig = gamePlayManagerTools.Manager().levelConfig;
            animator = GetComponent<Animator>();

            gamePlayManagerTools.onStartNoGameplay.AddListener(OnStartNoGameplay);
            gamePlayManagerTools.onStartGameplay.AddListener(OnStartGameplay);
            gamePlayManagerTools.onPlaySimulation.AddListener(OnPlaySimulation);
            gamePlayManagerTools.onEndSimulationStart.AddListener(OnEndSimulation);
            gamePlayManagerTools.onStartDrawing.AddListener(OnStartDrawing);
            gamePlayManagerTools.onLineConsumed.AddListener(OnLineConsumed);
            gamePlayManagerTools.onEvaluateInk.AddListener(OnEvaluateInk);

            fillBarImage.fillAmount = 1;
            star1Lost = false;
            star2Lost = false;
            star3Lost = false;
        }

        private void OnStartNoGameplay()
        {
            // Log writes only when debugMode is true.
            Log("No gameplay scene, disabling myself...");
            this.gameObject.SetActive(false);
        }

        private void OnStartGameplay()
        {
            animator.SetTrigger("Start");
            animator.SetInteger("NumberOfLines", gamePlayManagerTools.Manager().linesRemaining);
            UpdateUI();
        }

        private void OnPlaySimulation()
        {
            animator.SetTrigger("PlaySimulation");
        }

        private void OnEndSimulation()
        {
            animator.SetTrigger("EndSimulation");
        }

        private void OnStartDrawing()
        {
            animator.SetTrigger("StartDrawing");
        }

        private void OnLineConsumed()
        {
            animator.SetTrigger("LineConsumed");
            animator.SetInteger("NumberOfLines", gamePlayManagerTools.Manager().linesRemaining);
            UpdateUI();
        }

        private void OnEvaluateInk()
        {
            // Stars are checked from the third down. If maxStarsToEarn falls from 3 straight to 0,
            // all three losses play in this one call, and the shared loss animation is rewound and
            // replayed three times.
            if (gamePlayManagerTools.Manager().maxStarsToEarn < 3 && !star3Lost)
            {
                star3Lost = true;
                starLostAnimation.DORewindAndPlayNext();
                star3Animation.DORewindAndPlayNext();
                PlayStarLostSound();
            }

            if (gamePlayManagerTools.Manager().maxStarsToEarn < 2 && !star2Lost)
            {
                star2Lost = true;
                starLostAnimation.DORewindAndPlayNext();
                star2Animation.DORewindAndPlayNext();
                PlayStarLostSound();
            }

            if (gamePlayManagerTools.Manager().maxStarsToEarn < 1 && !star1Lost)
            {
                star1Lost = true;
                starLostAnimation.DORewindAndPlayNext();
                star1Animation.DORewindAndPlayNext();
                PlayStarLostSound();
            }

            // The remaining-ink percentage, from 0 to 100, becomes the fill fraction. For example,
            // 40 gives 0.4.
            fillBarImage.fillAmount = gamePlayManagerTools.Manager().totalInkRemainingPercent / 100f;
        }

        private void PlayStarLostSound()
        {
            // An empty sound name turns the star-lost sound off.
            if (starLostSound.Length > 0)
            {
                gameManager.audioManager.PlaySound(starLostSound, false);
            }
        }

        private void UpdateUI()
        {
            // Single-digit levels are zero-padded. For example, level 7 gives "Level 07" and level
            // 12 gives "Level 12".
            levelText.text = levelPrefix + (levelConfig.levelNumber < 10 ? "0" : string.Empty) + levelConfig.levelNumber.ToString();
            levelText.color = levelConfig.world.gameplayInkColor;
            fillBarImage.color = levelConfig.world.gameplayInkColor;
            numberOfLinesText.text = gamePlayManagerTools.Manager().linesRemaining.ToString();
            worldFlagImage.sprite = levelConfig.world.selectionFlagImage;

            // Each star's block spans its ink thresholds along the bar. With ink1=20, ink2=50 and
            // ink3=80, star 1 covers 0.2 to 0.5, star 2 covers 0.5 to 0.8, and star 3 covers 0.8
            // to 1.
            star1BlockRect.anchorMin = new Vector2(levelConfig.ink1StarPercent / 100f, 0);
            star1BlockRect.anchorMax = new Vector2(levelConfig.ink2StarPercent / 100f, 1);
            star2BlockRect.anchorMin = new Vector2(levelConfig.ink2StarPercent / 100f, 0);
            star2BlockRect.anchorMax = new Vector2(levelConfig.ink3StarPercent / 100f, 1);
            star3BlockRect.anchorMin = new Vector2(levelConfig.ink3StarPercent / 100f, 0);
            star3BlockRect.anchorMax = new Vector2(1, 1);
        }

        private void Log(string msg)
        {
            if (debugMode)
                Debug.Log("TopBar: " + msg);
        }

        #region OPEN MODALS

        public void OnCheatClick()
        {
            if (cheatModal != null)
            {
                // Drawing is paused before the modal opens. The cheat modal receives one callback
                // that keeps drawing paused and one that resumes it.
                GamePlayManager.instance.PauseDraw(true);
                cheatModal.OpenModal(delegate { GamePlayManager.instance.PauseDraw(true); }, delegate { GamePlayManager.instance.PauseDraw(false); });
            }
        }

        #endregion
    }

}
