/*
 * Runs one level tile on the world selection screen. SetUp binds a level config, either called
 * directly or through the doSetUp flag polled in Update. It colors the tile, picks the locked or
 * unlocked bowl, shows the level number and lit stars, and dims locked tiles. OnEnable refreshes
 * the animator's current-level and supply-box flags only after SetUp has run. Clicking an unlocked
 * level opens its scene, or first routes through the video-viewed modal to collect a supply box.
 * Clean unbinds the tile so it can be reused.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.lantavik.travelchef
{
    public class WorldLevelItem : MonoBehaviour
    {
        [Header("References ----------------------")]
        public Image bgImage;
        public Image bowlImage;
        public Image star1;
        public Image star2;
        public Image star3;
        public Text numberText;
        public Text numberTextLocked;
        [SerializeField] protected WorldLevelScriptableObject worldLevelConfig;
        public GameObject supplyBox;
        public CanvasGroup contentCanvas;

        private string levelSceneName = string.Empty;
        private Animator animator;
        private bool isReady;
        /// <summary>
        /// When this is set together with a config, the next Update runs SetUp once and then clears
        /// the flag.
        /// </summary>
        public bool doSetUp;

        [HideInInspector]
        public WorldSelectionManager worldSelectionManager;

        protected TravelChefGameManager gameManager;

        /// <summary>
        /// Start is empty, so the manager is fetched from the singleton on first use.
        /// </summary>
        private TravelChefGameManager GameManager()
        {
            if (gameManager == null)
            {
                gameManager = TravelChefGameManager.instance;
            }
            return gameManager;
        }

        private void Start()
        {
        }

        private void OnEnable()
        {
            // isReady is false before SetUp and after Clean. SetUp itself does not set these
            // animator flags; they refresh only on enable.
            if (isReady)
            {
                int currentLevel = GameManager().GetPlayerPrefs().GetPlayerCurrentLevelInWorld(worldLevelConfig.GetWorldNumber());
                bool isCurrent = currentLevel == worldLevelConfig.levelNumber;
                animator.SetBool("isCurrent", isCurrent);

                bool hasBox = worldLevelConfig.HasAvailableSupplyBox();
                supplyBox.SetActive(hasBox);
                animator.SetBool("hasBox", hasBox);
            }
        }

        private void Update()
        {
            if (doSetUp && worldLevelConfig != null)
            {
                doSetUp = false;
                SetUp(worldLevelConfig);
            }
        }
        
		public void SetUp(WorldLevelScriptableObject config)
		{
            worldLevelConfig = config;
			animator = GetComponent<Animator>();
            worldLevelConfig.Init();
			
			bgImage.color = worldLevelConfig.world.selectionLevelBGColor;
			bowlImage.sprite = worldLevelConfig.IsLocked() ? worldLevelConfig.world.selectionStarContainerLockedImage : worldLevelConfig.world.selectionStarContainerImage;
            numberText.text = worldLevelConfig.levelNumber.ToString();
            numberText.gameObject.SetActive(false);
            numberTextLocked.text = worldLevelConfig.levelNumber.ToString();
            numberTextLocked.gameObject.SetActive(false);

            // Alpha is reset first, so a reused tile that showed a locked level is not left
            // dimmed.
            contentCanvas.alpha = 1;
            if (worldLevelConfig.IsLocked())
            {
                star1.color = worldLevelConfig.world.selectionStarsLockedColor;
                star2.color = worldLevelConfig.world.selectionStarsLockedColor;
                star3.color = worldLevelConfig.world.selectionStarsLockedColor;
                numberTextLocked.gameObject.SetActive(true);
                contentCanvas.alpha = 0.75f;
            }
            else
            {
                // With 2 stars unlocked, stars 1 and 2 get the on color and star 3 gets the off
                // color.
                star1.color = worldLevelConfig.GetStarsUnlocked() >= 1 ? worldLevelConfig.world.selectionStarsOnColor : worldLevelConfig.world.selectionStarsOffColor;
                star2.color = worldLevelConfig.GetStarsUnlocked() >= 2 ? worldLevelConfig.world.selectionStarsOnColor : worldLevelConfig.world.selectionStarsOffColor;
                star3.color = worldLevelConfig.GetStarsUnlocked() >= 3 ? worldLevelConfig.world.selectionStarsOnColor : worldLevelConfig.world.selectionStarsOffColor;
                numberText.gameObject.SetActive(true);
            }

			isReady = true;
		}

		public void Clean()
		{
			// The animator flags are cleared only if SetUp has already cached the animator.
			worldLevelConfig = null;
			isReady = false;

			if (animator != null)
			{
				animator.SetBool("isCurrent", false);
				animator.SetBool("hasBox", false);
			}
		}

        public void OnLevelClick()
		{
            if (!worldLevelConfig.IsLocked()) {
				// With a box available, the box modal opens first, and the level opens once that
				// modal has closed. The close listener is added once however often the level is
				// clicked, and removed when the level opens, so a later close of that modal does not
				// open this level again.
				if (worldLevelConfig.HasAvailableSupplyBox()) {
                    GameManager().modalViewedVideo.modal.onCloseComplete.RemoveListener(OpenLevel);
                    GameManager().modalViewedVideo.modal.onCloseComplete.AddListener(OpenLevel);
					// The modal is not autoclosing, so the player closes it, and the video button
					// is shown. PickSupplyBox runs as the positive action when the box bubble
					// arrives.
					GameManager().modalViewedVideo.OpenModal(false, true, PickSupplyBox);
				}
                else
                {
				    OpenLevel();
                }
			}
		}

        private void OpenLevel()
        {
			GameManager().modalViewedVideo.modal.onCloseComplete.RemoveListener(OpenLevel);
			GameManager().loaderManager.OpenScene(worldLevelConfig.levelSceneName);
        }

        private void PickSupplyBox()
        {
            // Checking again means the box is recorded as collected once, and the tile's box icon
            // is then hidden.
            if (worldLevelConfig.HasAvailableSupplyBox()) {
                GameManager().GetPlayerPrefs().SetSupplyBoxCollectedForWorldLevel(worldLevelConfig.GetWorldNumber(), worldLevelConfig.levelNumber);
                supplyBox.SetActive(false);
            }
        }
    }

}
