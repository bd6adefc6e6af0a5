/*
 * Runs one level of a draw-then-simulate puzzle. It loads the level's ink and line limits into the
 * DrawerManager, tracks what the player spends, and when drawing ends it runs a physics simulation
 * and scores it. Time.timeScale is held at 0 while the player draws, ramped up to
 * simulationTimeScale for the simulation, and ramped back to 0 before the result is decided. Game
 * items register through AddGameItem into a flat list and a per-role index, which the simulation
 * coroutines poll to tell when consumers are full or dead or nothing is moving. Each phase is
 * announced through public UnityAction fields and through string events sent to every registered
 * GamePlayManagerTools, and the result is written to player prefs and analytics and shown in the
 * end-game modal.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace com.lantavik.travelchef
{
    /// <summary>
    /// Awake publishes this component as the static instance. Start reads
    /// TravelChefGameManager.instance and dereferences it immediately, so that manager must already
    /// exist when the level scene starts.
    /// </summary>
    public class GamePlayManager : MonoBehaviour
    {

        /// <summary>
        /// Static names for the tags and physics layers the gameplay relies on. Awake resolves
        /// foodLayer and producerConsumerLayer through LayerMask.NameToLayer, so both layers must
        /// be defined in the project under exactly these names.
        /// </summary>
        public class Settings
        {
            /**
             * GAME ITEMS - tags
             * (need to define tags to be loaded in inspector)
             */
            public static string foodTag = "food";
            public static string sceneryTag = "scenery";
            public static string consumerTag = "consumer";
            public static string producerTag = "producer";

            /**
             * GAME ITEMS - LAYERS
             * (need to define layers to be loaded in inspector)
             */
            // For object layers: recipient objects must be set as trigger
            public static string producerConsumerLayer = "GameProducerConsumer"; // Sandwich to eat (and other recipients)
            public static string foodLayer = "GameFood"; // Plate
            public static string consumerHelperLayer = "GameConsumerHelper"; // Dog House
            public static string sceneryHelperLayer = "Default";

        }


        /// <summary>
        /// When debug is false, Log writes nothing.
        /// </summary>
        [Header("-------- Debug ----------")]
        public bool debug = true;
        /// <summary>
        /// When false, CheckEndSimulationCoroutine skips its loop. The simulation then ends only
        /// through the 300-second real-time limit in PlaySimulationCoroutine or through an explicit
        /// EndSimulation or CancelSimulation call.
        /// </summary>
        public bool checkEndSimulationEnabled = true;
        /// <summary>
        /// The Time.timeScale the simulation ramps up to, in steps of 0.2 every 0.1 real seconds.
        /// For example, a value of 1 is reached after about five steps, roughly half a real second,
        /// and is then set exactly.
        /// </summary>
        public float simulationTimeScale = 1f;
        /// <summary>
        /// Values of 0 or less leave Application.targetFrameRate alone. A positive value is applied
        /// in Awake and again each time PlaySimulation starts a run.
        /// </summary>
        public int customFramerate = 0;
        /// <summary>
        /// Computed only in the editor, from unscaledDeltaTime, so the reading stays meaningful
        /// while timeScale is 0 during drawing.
        /// </summary>
        [ReadOnly]
        public float currentFramerate = 0;

        [Header("-------- REFERENCES ----------")]
        public GameObject                       inkBoosterGO;
        public GameObject                       lineBoosterGO;
        public BottomBar                        bottomBar;
        public TCEndGameModal                   endGameModal;
        public Transform                        particlesTransform;
        public Transform                        foodTransform;
        public SpriteRenderer                   destroyAreaSprite;
        public Camera cameraZoom;
        public CameraZoomManager cameraZoomManager;

        [Header("-------- LEVEL SETTINGS ----------")]

        public WorldLevelScriptableObject levelConfig;
        
        /// <summary>
        /// These stay at -1 until Start calls SetNextLevelInfo. After that they hold the level and
        /// world being played and the level and world the next-level button leads to.
        /// </summary>
        private int currentLevelNumber = -1;
        private int currentWorldNumber = -1;
        private int nextLevelNumber = -1;
        private int nextWorldNumber = -1;
        /// <summary>
        /// The fields below are filled at run time by Start, Awake or the drawer callbacks, not in
        /// the inspector.
        /// </summary>
        [Header("-------- DO NOT SET ----------")]
        public CameraZoomUI cameraZoomUI;
        public TravelChefGameManager gameManager;

        public DrawerManager            drawerManager;


        /// <summary>
        /// Accumulates scaled deltaTime in Update only while isPlayingSimulation is true, so it
        /// measures game time. Time spent at the start of the ramp, while timeScale is still near
        /// 0, adds almost nothing.
        /// </summary>
        public float    simulationTime = 0;
        /// <summary>
        /// isPlayingSimulation is set when PlaySimulationCoroutine starts and cleared once
        /// EndSimulationCoroutine has brought time to 0, and simulationCompleted is then set.
        /// Together they keep PlaySimulation and EndSimulation from running twice for one attempt.
        /// </summary>
        public bool     isPlayingSimulation = false;
        public bool     simulationCompleted = false;
        public bool     simulationResultSuccess = false;
        public int      simulationResultStars = 0;

        /// <summary>
        /// Mirrors of the DrawerManager counts, refreshed by OnDrawManagerEvaluateLines.
        /// RestartGame resets them to 0 and to the level's maxLines.
        /// </summary>
        public int linesUsed = 0;
        public int linesRemaining = 0;

        // Booster
        private float inkBoosterAmount;

        /// <summary>
        /// Read from prefs for this world and level in Start. On a loss this value plus one is
        /// written back, and on a win the stored count is reset to 0. The bottom bar's supply box
        /// also receives it.
        /// </summary>
        public int consecutiveLostGames = 0;
        /// <summary>
        /// canUseBooster is true after RestartGame and is cleared by the first ink evaluation that
        /// reports ink used. ManageBoosters turns it into button state. usedClue is reported in the
        /// level-end analytics.
        /// </summary>
        private bool canUseBooster = false;
        private bool allowDraw = false;
        private bool usedClue = false;
        private bool started = false;
        private bool drawingStarted = false;
        private bool simulationCancelled = false;

        /// <summary>
        /// Begins at 3 on each RestartGame. Ink thresholds can lower it to 1, and only
        /// CancelSimulation sets it to 0. Because success requires a value above 0, a cancelled run
        /// always scores as a failure.
        /// </summary>
        [System.NonSerialized]
        public int maxStarsToEarn = 3;

        public HelpPointerScriptTutorial tutorialObject;

        public GamePlayBoot gameplayBoot;

        /// <summary>
        /// Awake overwrites this on every new manager. OnDestroy clears it only when it still
        /// points at the object being destroyed.
        /// </summary>
        [System.NonSerialized]
        public static GamePlayManager instance;

        /// <summary>
        /// gameItems is the full registry. gameItemsByRole indexes the same items by role type, so
        /// an item with several roles appears in several lists. Awake creates one empty list for
        /// every role type before any lookup.
        /// </summary>
        protected List<TCGameItem> gameItems = new List<TCGameItem>();
        protected Dictionary<TCGameRole.RoleType, List<TCGameItem>> gameItemsByRole = new Dictionary<TCGameRole.RoleType, List<TCGameItem>>();

        /// <summary>
        /// Receivers of the string events sent by DispatchEvent, called in list order.
        /// </summary>
        [System.NonSerialized]
        public List<GamePlayManagerTools> gamePlayManagerTools = new List<GamePlayManagerTools>();

        /// <summary>
        /// Optional listeners. Each is checked for null before it is invoked, so an unset event is
        /// simply skipped.
        /// </summary>
        [System.NonSerialized]
        public UnityAction   onStartEvent;
        [System.NonSerialized]
        public UnityAction onStartDrawingEvent;
        [System.NonSerialized]
        public UnityAction    onEvaluateInkEvent;
        [System.NonSerialized]
        public UnityAction    onLineConsumedEvent;

        [System.NonSerialized]
        public UnityAction   onEnablePlayButtonEvent;
        [System.NonSerialized]
        public UnityAction   onDisablePlayButtonEvent;
        [System.NonSerialized]
        public UnityAction    onPlaySimulationEvent;
        [System.NonSerialized]
        public UnityAction    onEndSimulationStartEvent;
        [System.NonSerialized]
        public UnityAction    onEndSimulationStartOkEvent;
        [System.NonSerialized]
        public UnityAction    onEndSimulationStartKoEvent;
        /// <summary>
        /// Receives true when the run was scored as a success.
        /// </summary>
        [System.NonSerialized]
        public UnityAction<bool>  onEndSimulationEvent;


        /**
         * Ink reamining status:
         * 100% = 3 star
         * ink3StarPercent = 2 star
         * ink2StarPercent = 1 star
         * 0 < 1 star
         */
        [System.NonSerialized]
        public float    totalInkRemainingPercent = 100;

        /// <summary>
        /// The identity check keeps an older manager being destroyed from clearing a newer one that
        /// already replaced it in Awake.
        /// </summary>
        private void OnDestroy()
        {
            if (instance == this) instance = null;
        }

        void Awake()
        {

            // Applied here so the frame-rate cap holds during drawing as well as during the
            // simulation.
            if (customFramerate > 0)
            {
                Application.targetFrameRate = customFramerate;
            }

            instance = this;

            // Init gameItems and gameItemsByRole
            this.gameItems = new List<TCGameItem>();

            // Enum.GetValues returns every declared RoleType. AddGameItem and the simulation
            // coroutines can therefore index gameItemsByRole directly without a missing-key check.
            System.Array roleTypes = System.Enum.GetValues(typeof(TCGameRole.RoleType));

            foreach (TCGameRole.RoleType roleType in roleTypes)
            {
                gameItemsByRole.Add(roleType, new List<TCGameItem>());
            }

            // The true argument lets the tutorial pointer be found even when it sits on an
            // inactive child.
            tutorialObject = GetComponentInChildren<HelpPointerScriptTutorial>(true);

           // This turns off collisions between the food layer and the producer/consumer layer on
           // the global Physics2D layer matrix. It is a project-wide physics setting, not one
           // scoped to this object.
           Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer(GamePlayManager.Settings.foodLayer), LayerMask.NameToLayer(GamePlayManager.Settings.producerConsumerLayer));


        }

        /// <summary>
        /// Logs the name, then forwards it to every registered tool. With an empty list only the
        /// log line is produced.
        /// </summary>
        private void DispatchEvent(string eventName)
        {

            Log("Dispatch Event >> " + eventName);
            
            if (this.gamePlayManagerTools != null)
            {
                foreach (GamePlayManagerTools genericTool in this.gamePlayManagerTools)
                {
                    genericTool.TriggerEvent(eventName);
                }
            }
        }

        /// <summary>
        /// The generic collision event always goes first, followed by exactly one of the end or
        /// noend variants.
        /// </summary>
        public void DispatchEventDrawerLineCollision(bool endDrawing)
        {
           DispatchEvent("drawer-line-collision");
           if (endDrawing) DispatchEvent("drawer-line-collision-end");
           else DispatchEvent("drawer-line-collision-noend");
        }

        public bool HasStarted()
        {
            return started;
        }

        /// <summary>
        /// The order of these steps matters. The managers are linked first, then SetNextLevelInfo
        /// prepares levelConfig and the next-level button, and the drawer receives its limits
        /// before RestartGame resets the drawers and ResetBoosters reads
        /// drawerManager.totalLinesAllowed.
        /// </summary>
        void Start()
        {
            gameManager = TravelChefGameManager.instance;

            gameManager.gamePlayManager = this;
            endGameModal.gamePlayManager = this;

            SetNextLevelInfo();
          
            drawerManager = GetComponentInChildren<DrawerManager>(true);
            drawerManager.SetGamePlayManager(this);
            drawerManager.totalInkAllowed = levelConfig.maxInk;
            drawerManager.totalLinesAllowed = levelConfig.maxLines;
            drawerManager.inkColor = levelConfig.world.gameplayInkColor;

            // Booster amount
            inkBoosterAmount = levelConfig.maxInk * levelConfig.inkBoosterPercent / 100;

            // Listeners. To launch simulation (Play button), change booster amounts and disable/enable boosters
            drawerManager.onEvaluateInk += OnDrawManagerEvaluateInk;
            drawerManager.onEvaluateLines += OnDrawManagerEvaluateLines;
            drawerManager.onDrawingOver += OnDrawManagerDrawingOver;
            drawerManager.onInkOver += OnDrawManagerInkOver;
            
            // Bottom Bar
            bottomBar.SetWorldColor(levelConfig.world.selectionBGColor);
            // At this point canUseBooster still holds its default of false, so the supply box is
            // first shown as unavailable. RestartGame below sets it to true, and ManageBoosters
            // then calls EnableSupplyBox again.
            consecutiveLostGames = this.gameManager.GetPlayerPrefs().GetPlayerConsecutiveLostForLevel(this.levelConfig.GetWorldNumber(), this.levelConfig.levelNumber);
            bottomBar.EnableSupplyBox(this.canUseBooster, this.consecutiveLostGames);

            // The play count grows when the level loads, not when it ends. On a first attempt the
            // stored value is therefore 1 by the time a win is scored, which the first-attempt
            // check in EndSimulationCoroutine relies on.
            int totalPlays = gameManager.GetPlayerPrefs().GetTotalPlaysForLevel(this.levelConfig.GetWorldNumber(), this.levelConfig.levelNumber);
            gameManager.GetPlayerPrefs().SetTotalPlaysForLevel(this.levelConfig.GetWorldNumber(), this.levelConfig.levelNumber, totalPlays+1);
            
            // RestartGame freezes time for drawing. The play button stays hidden until
            // OnDrawManagerEvaluateLines sees at least one line drawn.
            RestartGame();
            ShowPlayButton(false);
            gameManager.audioManager.SetAlternativeMusic(gameManager.gamePlayerPrefs.musicSetting, "jungleMusic", true);
            Firebase.Analytics.FirebaseAnalytics.LogEvent(
                Firebase.Analytics.FirebaseAnalytics.EventLevelStart,
                Firebase.Analytics.FirebaseAnalytics.ParameterLevelName,
                this.gameManager.GetPlayerPrefs().GetKeyForWorldLevel(this.levelConfig.GetWorldNumber(), this.levelConfig.levelNumber)
            );
        }

        // Triggered from Update() 
        private void OnStart()
        {
            // Runs from the first Update after RestartGame. Update still runs while timeScale is
            // 0, which is why this works. It fires the start notifications, tells every registered
            // item the game started, and then applies a clue requested before the scene loaded.
            if (!this.started)
            {
                this.started = true;

                if (this.onStartEvent != null)
                {
                    this.onStartEvent.Invoke();
                }

                this.DispatchEvent("start");

                // Hook up game items
                foreach (TCGameItem gameItem in gameItems)
                {
                    gameItem.OnGameStart();
                }

                this.usedClue = false;
                // The request flag is cleared before GetClueBooster runs, so the clue is applied
                // once. The instance written here is the same object that Start assigned to
                // gameManager.
                if (this.gameManager.useHelpRequested)
                {
                    TravelChefGameManager.instance.useHelpRequested = false;
                    GetClueBooster();
                }

                // Unload unused assets
                StartCoroutine("UnloadUnusedAssets");
                
            }
        }

        /// <summary>
        /// Frees unreferenced assets twice, two seconds apart. The wait uses real time because
        /// timeScale is 0 while the player draws, and a scaled wait would not finish until the
        /// simulation starts.
        /// </summary>
        IEnumerator UnloadUnusedAssets()
        {
            // Unload unused assets
            Resources.UnloadUnusedAssets();

            yield return new WaitForSecondsRealtime(2);

            // Unload unused assets
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Each frame measures the framerate in the editor, runs OnStart once until started is set,
        /// and advances simulationTime during a run.
        /// </summary>
        void Update()
        {
            if (Application.isEditor)
            {
                this.currentFramerate = 1f / Time.unscaledDeltaTime;
            }
            if (!started)
            {
                this.OnStart();
            }
            if (this.isPlayingSimulation)
            {
                simulationTime += Time.deltaTime;
            }
        }

        /// <summary>
        /// Puts the level back into its drawing state. Time is frozen, counters and stars are
        /// reset, and drawing and boosters are allowed again. ManageBoosters runs last because it
        /// reads the canUseBooster value set just before it.
        /// </summary>
        private void RestartGame()
        {

            // With timeScale at 0, physics and scaled waits stand still while the player draws.
            // PlaySimulationCoroutine ramps the scale back up.
            Time.timeScale = 0;

            started = false;
            // Unity's object truthiness skips Close when no modal is assigned or it was destroyed.
            if(endGameModal)
                endGameModal.Close();

            linesUsed = 0;
            linesRemaining = levelConfig.maxLines;

            
            // Set before ResetBoosters, which writes this value onto the line booster's label.
            drawerManager.totalLinesAllowed = levelConfig.maxLines;
            drawerManager.ResetAllDrawers();

            ResetBoosters();
            
            maxStarsToEarn = 3;
            simulationTime = 0;
            allowDraw = true;
            canUseBooster = true;
            
            isPlayingSimulation = false;
            simulationCompleted = false;

            simulationResultSuccess = false;
            simulationResultStars = 0;
            
            ManageBoosters();
        }

        /// <summary>
        /// Works out where the next-level button leads. For a world of 10 levels, level 4 leads to
        /// level 5 of the same world. Level 10 wraps nextLevelNumber to 1, and the world number
        /// comes from GetNextWorldNumber.
        /// </summary>
        private void SetNextLevelInfo()
        {
            levelConfig.Init();
            currentLevelNumber = levelConfig.levelNumber;
            currentWorldNumber = levelConfig.GetWorldNumber();
            this.Log("Playing level " + this.gameManager.GetPlayerPrefs().GetKeyForWorldLevel(this.currentWorldNumber, this.currentLevelNumber));
            
            nextLevelNumber = currentLevelNumber + 1 <= this.levelConfig.world.worldLevels.Length ? currentLevelNumber + 1 : 1;
            // FindIndex returns -1 when no level in the world has that number. The supply-box
            // check then treats the next level as having none.
            int nextLevelsIdx = System.Array.FindIndex(this.levelConfig.world.worldLevels, (worldLevel) => worldLevel.levelNumber == this.nextLevelNumber);
            bool nextLevelHasSuplyBox = nextLevelsIdx >= 0 ? this.levelConfig.world.worldLevels[nextLevelsIdx].HasAvailableSupplyBox() : false;
            nextWorldNumber = nextLevelNumber == 1 ? gameManager.config.GetNextWorldNumber(this.levelConfig.world) : currentWorldNumber;

            // This is false only on the world's last level when GetNextWorldNumber returns the
            // current world number.
            bool nextLevelExists = !(currentLevelNumber >= levelConfig.world.worldLevels.Length && currentWorldNumber == gameManager.config.GetNextWorldNumber(this.levelConfig.world));
            // The played level is recorded as current as soon as it loads, before any result.
            this.gameManager.GetPlayerPrefs().SetPlayerCurrentLevelForWorld(currentLevelNumber, currentWorldNumber);
            string nextSceneName = string.Empty;
            // The button leads to the world selection scene when there is no next level, when the
            // next level has a supply box, or when the world changes. autoOpenWorld is set here
            // only if a next level exists. Otherwise the next level's scene opens directly.
            if (!nextLevelExists || nextLevelHasSuplyBox || nextWorldNumber != currentWorldNumber) {
                nextSceneName = gameManager.worldSelectionSceneName;
                if (nextLevelExists) this.gameManager.autoOpenWorld = true;
            } else {
                nextSceneName = gameManager.GetLevelSceneName(nextLevelNumber, currentWorldNumber);
            }
            // The lambda captures the values computed above and acts only when the button is
            // pressed. It then moves the saved world index forward on a world change, or flags
            // autoOpenWorld for a supply-box level, before opening the chosen scene.
            endGameModal.SetButtonNextLevel(() => {
                if (nextWorldNumber != currentWorldNumber) {
                    this.gameManager.GetPlayerPrefs().currentWorldIdx = this.gameManager.config.GetNextWorldIdx(this.levelConfig.world);
                } else if (nextLevelHasSuplyBox) {
                    this.gameManager.autoOpenWorld = true;
                }
                this.Log("Open scene: " + nextSceneName);
                gameManager.loaderManager.OpenScene(nextSceneName);
            });
        }

        

        /// <summary>
        /// Whatever the pause value, the zoom UI is sent a point whose coordinates are both
        /// positive infinity.
        /// </summary>
        public void PauseDraw(bool pause) {
            drawerManager.Pause(pause);
            if (cameraZoomUI != null) cameraZoomUI.OnDrawPoint(new Vector2(float.PositiveInfinity, float.PositiveInfinity));
        }




        # region Drawer manager Callbacks

        /// <summary>
        /// Takes the ink figures reported by DrawerManager. It handles the one-time booster lockout
        /// and drawing-start events, then lowers the star ceiling against the level's ink
        /// thresholds.
        /// </summary>
        private void OnDrawManagerEvaluateInk(float totalInkUsed, float totalInkRemainingPercent)
        {
            this.totalInkRemainingPercent = totalInkRemainingPercent;
            
            // Enable boosters if ink hasn't been used yet
            if (this.allowDraw && this.canUseBooster && totalInkUsed > 0)
            {
                // The boosters lock on the first evaluation that reports any ink used. Later
                // evaluations skip this block because canUseBooster stays false until RestartGame.
                this.canUseBooster = false;
                ManageBoosters();
            }

            if (!this.drawingStarted && totalInkUsed > 0)
            {
                // drawingStarted is set once, so onStartDrawingEvent and "drawing-started" fire
                // only for the first ink used.
                this.drawingStarted = true;
                if (this.onStartDrawingEvent != null) {
                    this.onStartDrawingEvent();
                }

                this.DispatchEvent("drawing-started");
            }
    
            // Each evaluation removes at most one star, and the guards stop ink from taking the
            // ceiling below 1. With thresholds of 66 and 33, an evaluation at 50% lowers 3 to 2. A
            // later one at 20% lowers 2 to 1. A first evaluation at 20% lowers 3 to 2, and the
            // next one at or below 33% lowers it to 1.
            if (totalInkRemainingPercent <= this.levelConfig.ink2StarPercent)
            {
                if (this.maxStarsToEarn >= 2)
                {
                    this.maxStarsToEarn--;
                    this.DispatchEvent("star-lost-2");
                    Log("Ink remaining : " + totalInkRemainingPercent + "% ----- 2rd star lost!!");
                }
            }
            else if (totalInkRemainingPercent < this.levelConfig.ink3StarPercent)
            {
                if (this.maxStarsToEarn >= 3)
                {
                    this.maxStarsToEarn--;
                    this.DispatchEvent("star-lost-3");
                    Log("Ink remaining : " + totalInkRemainingPercent + "% ----- 3rd star lost!!");
                }
            }
            if (this.onEvaluateInkEvent != null)
            {
                this.onEvaluateInkEvent.Invoke();
            }

        }

        private void OnDrawManagerEvaluateLines(int linesUsed, int linesRemaining)
        {
            // The previous count is saved before the fields are overwritten, so a change in
            // remaining lines can be detected. The parameters shadow the fields, which is why the
            // fields are written through this.
            int lastLinesRemaining = this.linesRemaining;
            
            // Update line number on booster
            lineBoosterGO.GetComponentInChildren<UnityEngine.UI.Text>().text = linesRemaining.ToString();

            // Enable play button if lines were drawn
            if (linesUsed > 0 && linesRemaining > 0) {
                // The button is enabled only when at least one line is used and at least one
                // remains. Nothing here disables it again.
                ShowPlayButton(true);
            }

            this.linesUsed = linesUsed;
            this.linesRemaining = linesRemaining;

            if (linesRemaining != lastLinesRemaining)
            {
                if (this.onLineConsumedEvent != null)
                {
                    this.onLineConsumedEvent.Invoke();
                }
            }
        }

        /// <summary>
        /// Adds the ink used in this attempt, rounded to a whole number, to the player's lifetime
        /// total, then starts the simulation without waiting for the play button.
        /// </summary>
        private void OnDrawManagerDrawingOver()
        {
            gameManager.GetPlayerPrefs().playerTotalInkUsed += Mathf.RoundToInt(drawerManager.totalInkUsed);
            PlaySimulation();
        }

        /// <summary>
        /// Vibrates when ink runs out. If no line had been counted as used yet, it also sets the
        /// inkCleared1Line pref to 1.
        /// </summary>
        private void OnDrawManagerInkOver() {
            gameManager.vibrationManager.Vibrate();
          if (drawerManager.totalLinesUsed == 0) {
              gameManager.GetPlayerPrefs().inkCleared1Line = 1;
          }
        }


        #endregion

        /// <summary>
        /// Mirrors canUseBooster on both booster buttons. Disabled buttons become non-interactable
        /// and are drawn at half alpha, and the supply box is updated with the same flag and the
        /// loss streak.
        /// </summary>
        private void ManageBoosters()
        {
            inkBoosterGO.GetComponent<UnityEngine.UI.Button>().interactable = canUseBooster;
            lineBoosterGO.GetComponent<UnityEngine.UI.Button>().interactable = canUseBooster;


            inkBoosterGO.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, canUseBooster ? 1f : .5f);
            lineBoosterGO.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, canUseBooster ? 1f : .5f);

            bottomBar.EnableSupplyBox(this.canUseBooster, this.consecutiveLostGames);
        }

        /// <summary>
        /// Disables the supply box and passes a loss streak of 0, whatever the stored streak is.
        /// </summary>
        public void DisableSupplyBox () {
            bottomBar.EnableSupplyBox(false, 0);
        }

        /// <summary>
        /// Needs at least one supply box. It spends one, counts a used clue for this level, shows
        /// the tutorial pointer, marks usedClue for analytics and then runs callbackOK. With no
        /// boxes it only logs, and the callback is not called.
        /// </summary>
        public void GetClueBooster(UnityAction callbackOK = null) {
            if (gameManager.GetPlayerPrefs().PlayerTotalSupplyBoxes > 0) {
                gameManager.GetPlayerPrefs().PlayerTotalSupplyBoxes--;
                gameManager.GetPlayerPrefs().IncrementTotalUsedCluesForLevel(this.levelConfig.GetWorldNumber(), this.levelConfig.levelNumber);
                this.gameplayBoot.helpPointerScriptTutorial.ShowTutorial();
                this.usedClue = true;

                if (callbackOK != null) callbackOK();
            } else {
                this.Log("Not enough supply boxes");
            }
        }

        /// <summary>
        /// On every restart this zeroes the saved ink and line booster counts. The ink label then
        /// shows 0, and the line label shows the level's line limit.
        /// </summary>
        private void ResetBoosters()
        {
            gameManager.GetPlayerPrefs().playerTotalInkBoosters = 0;
            gameManager.GetPlayerPrefs().playerTotalLineBoosters = 0;
            
            // Bootsers update UI text
            inkBoosterGO.GetComponentInChildren<UnityEngine.UI.Text>().text = gameManager.GetPlayerPrefs().playerTotalInkBoosters.ToString();
            // Shows the line limit rather than a booster count. OnDrawManagerEvaluateLines later
            // replaces it with the remaining lines.
            lineBoosterGO.GetComponentInChildren<UnityEngine.UI.Text>().text = drawerManager.totalLinesAllowed.ToString();
        }

        /// <summary>
        /// Sets autoOpenWorld before opening the fixed scene named here.
        /// </summary>
        public void GoBackToMenu() {
            gameManager.autoOpenWorld = true;
            TravelChefGameManager.instance.loaderManager.OpenScene ("TC5World");
        }

        /// <summary>
        /// Uses unscaled time because scaled time stands still at timeScale 0.
        /// </summary>
        private void Log(string msg)
        {
            if (this.debug)
            {
                Debug.Log("GamePlayManager " + Time.unscaledTime + ": " + msg);
            }
        }



        /// <summary>
        /// Collects the animals of consumers that are required, have an animal and are active in
        /// the hierarchy. Inactive or optional consumers unlock nothing on a win.
        /// </summary>
        private List<AnimalScriptableObject> GetAnimals()
        {
            List<AnimalScriptableObject> animals = new List<AnimalScriptableObject>();
            foreach (TCGameItem gameItem in GetGameItemsForRole(TCGameRole.RoleType.Consumer))
            {
                if (
                       gameItem.roleConsumer != null
                    && gameItem.roleConsumer.IsRequired()
                    && gameItem.roleConsumer.animalObject != null
                    && gameItem.gameObject.activeInHierarchy

                )

                animals.Add(gameItem.roleConsumer.animalObject);
            }

            return animals;
        }

        /// <summary>
        /// The string event is sent to the tools only when the matching UnityAction has a listener.
        /// With no listener, neither the action nor the event fires.
        /// </summary>
        private void ShowPlayButton(bool show)
        {

            if (show)
            {
                if (this.onEnablePlayButtonEvent != null)
                {
                    this.onEnablePlayButtonEvent.Invoke();
                    this.DispatchEvent("enable-play-button");
                }
            }
            else
            {
                if (this.onDisablePlayButtonEvent != null)
                {
                    this.onDisablePlayButtonEvent.Invoke();
                    this.DispatchEvent("disable-play-button");
                }
            }
        }

        /// <summary>
        /// Leaves the reload to the loader manager, and RestartGame runs again through Start in the
        /// reloaded scene.
        /// </summary>
        public void ReloadLevel()
        {
            gameManager.loaderManager.ReloadScene();
        }

        
        /// <summary>
        /// This is ignored while a run is active or after one finished. In this file
        /// simulationCompleted is cleared only by RestartGame, which Start calls. Both coroutines
        /// are started by name so EndSimulation can stop them by name, and any earlier copies are
        /// stopped first.
        /// </summary>
        public void PlaySimulation()
        {

            if (isPlayingSimulation || simulationCompleted)
            {
                return;
            }

            if (customFramerate > 0)
            {
                Application.targetFrameRate = customFramerate;
            }

           
            drawerManager.StopDrawing();
            
            StopCoroutine("PlaySimulationCoroutine");
            StartCoroutine("PlaySimulationCoroutine");


            StopCoroutine("CheckEndSimulationCoroutine");
            StartCoroutine("CheckEndSimulationCoroutine");
        }

        /// <summary>
        /// Marks the run as active, notifies listeners and items, materializes the drawing, and
        /// ramps time up. It then waits as a hard time limit and ends the run if nothing else did.
        /// </summary>
        IEnumerator PlaySimulationCoroutine()
        {
            this.isPlayingSimulation = true;
            this.simulationCompleted = false;

            // The consumer flags are reset so a run that ends before CheckAliveConsumers first
            // runs is scored as not all full, which means a failure.
            this.allConsumersAlive = true;
            this.allConsumersFull = false;

            if (this.onPlaySimulationEvent != null)
            {

                this.onPlaySimulationEvent();
            }

            this.DispatchEvent("play-simulation");
            // Hook up game items
            foreach (TCGameItem gameItem in gameItems)
            {
                gameItem.OnGamePlaySimulation();
            }
            Log("PLAY SIMULATION COROUTINE");

            if (drawerManager != null)
            {
                drawerManager.DoMaterialize();

            }

            // The loop raises the scale by 0.2 every 0.1 real seconds. Float sums can slightly
            // pass or miss the target, so the exact value is set after the loop.
            while (Time.timeScale < simulationTimeScale) {
                yield return new WaitForSecondsRealtime(.1f);
                Time.timeScale += .2f;
            }
            Time.timeScale = simulationTimeScale;
            // Real time is used here, so the limit is 300 wall-clock seconds whatever
            // simulationTimeScale is.
            yield return new WaitForSecondsRealtime(300f);

            if (!this.simulationCompleted)
            {
                this.EndSimulation();
            }

        }

        IEnumerator CheckEndSimulationCoroutine()
        {

            // avoid premature end of simulation
            float checkItemsMovementTime = Time.unscaledTime + 3;

            // The first wait is half a second of game time. While the ramp is still near 0, it
            // takes longer in real time.
            yield return new WaitForSeconds(.5f);

            while (this.checkEndSimulationEnabled && !this.simulationCompleted && this.isPlayingSimulation)
            {
                bool allAlive = true;
                bool allFull = true;

                // With fail left at its default of true, a required consumer found dead is failed
                // right away inside this check.
                this.CheckAliveConsumers(out allAlive, out allFull);

                // End simulation: we have a fail or we've succeed
                if (!allAlive || (allAlive && allFull))
                {
                    // The run ends when any required consumer is dead, or when all are alive and
                    // full. With no required consumers both flags stay true, so the run ends at
                    // the first check.
                    yield return new WaitForSecondsRealtime(.5f);
                    this.EndSimulation();
                    break;
                }

                // The run cannot settle while any producer reports it is working.
                bool someProducerWorking = false;
                // check producers working
                foreach (TCGameItem gameItem in gameItemsByRole[TCGameRole.RoleType.Producer])
                {
                    if (gameItem.roleProducer != null && gameItem.roleProducer.IsWorking())
                    {
                        someProducerWorking = true;
                        break;
                    }
                }

                // Settling is checked only after the 3 real-second grace period. Movement must be
                // absent three times in a row, with 0.25 game seconds and a fixed update between
                // checks. Any sign of movement drops the attempt until the next pass.
                if (!someProducerWorking && Time.unscaledTime >= checkItemsMovementTime)
                {
                    
                    if (!CheckGameItemsMovement())
                    {

                        // yield ? for movement end-- let items settle
                        yield return new WaitForSeconds(.25f);
                        yield return new WaitForFixedUpdate();

                        if (!CheckGameItemsMovement())
                        {
                            // yield ? for movement end-- let items settle
                            yield return new WaitForSeconds(.25f);
                            yield return new WaitForFixedUpdate();

                            if (!CheckGameItemsMovement())
                            {
                                this.EndSimulation();
                            }
                        }
                    }
                }

                // Passes are half a real second apart.
                yield return new WaitForSecondsRealtime(.5f);
            }
        }

        /// <summary>
        /// Checks only required consumers. A dead one makes allAlive false and is failed when fail
        /// is true. A living one that is not full makes allFull false, while dead ones do not
        /// affect allFull. The results are also stored in the fields that EndSimulationCoroutine
        /// scores from.
        /// </summary>
        private void CheckAliveConsumers(out bool allAlive, out bool allFull, bool fail = true)
        {
            allAlive = true;
            allFull = true;

            foreach (TCGameItem gameItem in gameItemsByRole[TCGameRole.RoleType.Consumer])
            {
                if (gameItem.roleConsumer != null && gameItem.roleConsumer.IsRequired())
                {
                    if (gameItem.roleConsumer.IsAlive())
                    {
                        if (!gameItem.roleConsumer.IsFull())
                        {
                            allFull = false;
                        }
                    }
                    else
                    {
                        allAlive = false;
                        if (fail)
                        {
                            gameItem.roleConsumer.DoFail();
                        }
                    }
                }
            }

            this.allConsumersAlive = allAlive;
            this.allConsumersFull = allFull;
        }

        /// <summary>
        /// The loop walks a copy, so items added or removed while CheckIfActive runs cannot break
        /// it. It returns true at the first active item.
        /// </summary>
        private bool CheckGameItemsMovement()
        {

            TCGameItem[] gameItemsCopyArray = gameItems.ToArray();

            foreach (TCGameItem gameItem in gameItemsCopyArray)
            {
                if (gameItem.CheckIfActive())
                {
                    return true;
                }
            }

            return false;
        }

        /**
         * (For debugging or restarting purposes)
         */
        public void CancelSimulation()
        {
            // Zero stars forces a failed result, and simulationCancelled skips the ok/ko events
            // and the closing waits. If no run is active, EndSimulation returns early, but the
            // star ceiling stays at 0.
            this.DispatchEvent("cancel-simulation");

            this.maxStarsToEarn = 0;

            this.simulationCancelled = true;
            this.EndSimulation();
        }

        /// <summary>
        /// These are written by CheckAliveConsumers and reset by PlaySimulationCoroutine, and
        /// EndSimulationCoroutine reads them for the final score.
        /// </summary>
        public bool allConsumersAlive = true;
        public bool allConsumersFull = true;

        /*---------------------------------- SimulationCoroutine----------------------------------------------*/
        /*
         * Ends simulation either way: fail or success
         */
        public void EndSimulation()
        {

            // Both coroutines are stopped before the guards, so even a rejected call ends the time
            // limit and the polling. When CheckEndSimulationCoroutine calls this, it stops itself.
            StopCoroutine("PlaySimulationCoroutine");
            StopCoroutine("CheckEndSimulationCoroutine");

            if (this.simulationCompleted)
            {
                Log("Simulation already completed, cannot end game");
                return;
            }

            if (!this.isPlayingSimulation)
            {
                Log("Simulation not playing, cannot end game");
                return;
            }

            // A call during the time-scale ramp takes over the running end, so it runs once.
            StopCoroutine("EndSimulationCoroutine");
            StartCoroutine("EndSimulationCoroutine");
        }

        /// <summary>
        /// Winds the run down in stages. Time ramps to 0, the result is fixed, unfinished consumers
        /// are failed, their animations get time to finish, and then results are announced, saved
        /// and shown.
        /// </summary>
        private IEnumerator EndSimulationCoroutine()
        {
            Log("END SIMULATION COROUTINE");
            // Stop Simulation
            while (Time.timeScale > 0) {
                yield return new WaitForSecondsRealtime(.1f);
                
                // The scale drops 0.2 every 0.1 real seconds and snaps to 0 once below 0.2. From 1
                // this takes about five steps.
                if (Time.timeScale >= .2f) Time.timeScale -= .2f;
                else Time.timeScale = 0;
            }

            this.isPlayingSimulation = false;

            this.simulationCompleted = true;

            Log("END SIMULATION Stage -1: Check success");

            // Success needs stars left, every required consumer alive and every one full. With 2
            // stars and all consumers fed, the result is 2 stars. With any consumer dead, it is 0.
            this.simulationResultSuccess = (this.maxStarsToEarn > 0 && this.allConsumersAlive && this.allConsumersFull);
            this.simulationResultStars = (this.simulationResultSuccess) ? this.maxStarsToEarn : 0;

            Log("END SIMULATION Stage 0: End simulation start events");

            // trigger event
            this.DispatchEvent("end-simulation-start");

            // Hook up game items
            foreach (TCGameItem gameItem in gameItems)
            {
                gameItem.OnGameEndSimulationStart();
            }


            if (this.onEndSimulationStartEvent != null)
            {
                this.onEndSimulationStartEvent.Invoke();
            }


            // A cancelled run skips both the ok and the ko announcements.
            if (!this.simulationCancelled) { 
                if (this.simulationResultSuccess)
                {
                    this.DispatchEvent("end-simulation-start-ok");

                    if (this.onEndSimulationStartOkEvent != null)
                    {
                        this.onEndSimulationStartOkEvent.Invoke();
                    }
                }
                else
                {
                    this.DispatchEvent("end-simulation-start-ko");

                    if (this.onEndSimulationStartKoEvent != null)
                    {
                        this.onEndSimulationStartKoEvent.Invoke();
                    }
                }
            }

            Log("END SIMULATION Stage 1a: kill required consumers");

            foreach (TCGameItem gameItem in gameItemsByRole[TCGameRole.RoleType.Consumer])
            {
                // Required consumers that are still alive but not full are failed now. Each is
                // followed by a 0.15-second pause unless the run was cancelled. After a success no
                // consumer matches, because success needed all of them full.
                if (gameItem.roleConsumer != null && gameItem.roleConsumer.IsRequired() && gameItem.roleConsumer.IsAlive() && !gameItem.roleConsumer.IsFull())
                {
                    gameItem.roleConsumer.DoFail();
                    
                    this.DispatchEvent("consumer-killed");

                    if (!this.simulationCancelled)
                    {
                        yield return new WaitForSecondsRealtime(.15f);
                    }

                }
            }

            if (!this.simulationCancelled)
            {

                Log("END SIMULATION Stage 2a: wait for full consumer animations");
                foreach (TCGameItem gameItem in gameItemsByRole[TCGameRole.RoleType.Consumer])
                {
                    if (gameItem.roleConsumer != null && gameItem.roleConsumer.IsRequired() && gameItem.roleConsumer.IsAlive() && gameItem.roleConsumer.IsFull())
                    {
                        // Each full consumer gets up to 10 × 0.1 = 1 real second to report
                        // fullComplete.
                        for (var w = 0; w < 10 && !gameItem.roleConsumer.fullComplete; w++)
                        {
                            yield return new WaitForSecondsRealtime(.1f);
                        }
                    }
                }

                Log("END SIMULATION Stage 2b: some-consumers killed");
                foreach (TCGameItem gameItem in gameItemsByRole[TCGameRole.RoleType.Consumer])
                {
                    // Wait for ANY consumer to die
                    if (gameItem.roleConsumer != null && gameItem.roleConsumer.IsRequired() && !gameItem.roleConsumer.IsAlive())
                    {
                        // Each dead required consumer gets up to 1 real second to report
                        // failComplete.
                        for (var w = 0; w < 10 && !gameItem.roleConsumer.failComplete; w++)
                        {
                            yield return new WaitForSecondsRealtime(.1f);
                        }
                    }

                    // give more time if unsuccess result
                    if (!this.simulationResultSuccess)
                    {
                        // This wait sits outside the if above, so a failed run adds half a second
                        // for every item in the consumer list, required or not.
                        yield return new WaitForSecondsRealtime(.5f);
                    }
                }
            }
     

            Log("END SIMULATION Stage 3: Events");
            // These final notifications run for every outcome, cancelled runs included.
            this.DispatchEvent("end-simulation");

            // Hook up game items
            foreach (TCGameItem gameItem in gameItems)
            {
                gameItem.OnGameEndSimulation();
            }

            if (this.onEndSimulationEvent != null)
            {
                this.onEndSimulationEvent(this.simulationResultSuccess);
            }

            // The same analytics parameters are built before the branch and sent with the
            // level-end event for both a win and a loss.
            Firebase.Analytics.Parameter[] LevelEndParameters = {
					new Firebase.Analytics.Parameter(
						Firebase.Analytics.FirebaseAnalytics.ParameterLevelName, 
                        this.gameManager.GetPlayerPrefs().GetKeyForWorldLevel(
                            this.levelConfig.GetWorldNumber(), this.levelConfig.levelNumber
                        )
					),
					new Firebase.Analytics.Parameter(
						"stars", 
                        simulationResultSuccess ? maxStarsToEarn : 0
					),
					new Firebase.Analytics.Parameter(
						"hasTutorial", 
                        this.gameplayBoot.helpPointerScriptTutorial.showTutorial ? "has-tutorial" : "no-tutorial"
					),
					new Firebase.Analytics.Parameter(
						"usedClue", 
                        this.usedClue ? "clue-yes" : "clue-not"
					)
				};
            // A win saves the stars and advances progress. On a world change it records bestWorld
            // and the next world's current level, otherwise it records the current and best level
            // in this world. It also unlocks new animals, resets the loss streak and counts
            // first-attempt wins. A loss stores the streak read in Start plus one.
            if (this.simulationResultSuccess)
            {
                this.gameManager.GetPlayerPrefs().SetPlayerStarsForWorldLevel(currentWorldNumber, currentLevelNumber, this.maxStarsToEarn);
                // Update best world
                if (nextWorldNumber != currentWorldNumber) {
                    this.gameManager.GetPlayerPrefs().bestWorld = nextWorldNumber;
                    this.gameManager.GetPlayerPrefs().SetPlayerCurrentLevelForWorld(nextLevelNumber, nextWorldNumber);
                } else {
                    this.gameManager.GetPlayerPrefs().SetPlayerCurrentLevelForWorld(nextLevelNumber, currentWorldNumber);
                    this.gameManager.GetPlayerPrefs().SetPlayerBestLevelForWorld(nextLevelNumber, currentWorldNumber);
                }

                Log("Current level in world: " + this.gameManager.GetPlayerPrefs().GetPlayerCurrentLevelInWorld(this.levelConfig.world.number));
                Log("Best level in world: " + this.gameManager.GetPlayerPrefs().GetPlayerBestLevelInWorld(this.levelConfig.world.number));

                // Unlock animals (increment player new animals arrived)
                List<AnimalScriptableObject> animals = this.GetAnimals();

                // Each animal that was still locked adds one to the new-animal count and is then
                // unlocked.
                foreach (AnimalScriptableObject animal in animals)
                {
                    if (animal != null && !animal.IsUnlocked())
                    {
                        this.gameManager.GetPlayerPrefs().playerNewAnimals++;
                        animal.Unlock();
                    }
                }
                
                // Reset defeat streak
                this.gameManager.GetPlayerPrefs().SetPlayerConsecutiveLostForLevel(this.levelConfig.GetWorldNumber(), this.levelConfig.levelNumber, 0);

                // user won the level (add to wonFirstAttempt counter)
                if (!this.gameplayBoot.helpPointerScriptTutorial.showTutorial) {
                    // totalPlays was incremented when the level loaded, so it reads 1 only on the
                    // first attempt. Runs with the tutorial shown are not counted.
                    int totalPlays = this.gameManager.GetPlayerPrefs().GetTotalPlaysForLevel(this.levelConfig.GetWorldNumber(), this.levelConfig.levelNumber);
                    if (totalPlays == 1) this.gameManager.GetPlayerPrefs().playWonFirstAttempt++;
                }

                // Show win modal
                endGameModal.OpenModal(this.maxStarsToEarn);
                this.DispatchEvent("result-ok");

                // Log user win
                Firebase.Analytics.FirebaseAnalytics.LogEvent(
					Firebase.Analytics.FirebaseAnalytics.EventLevelEnd,
					LevelEndParameters
				);
            }
            else
            {
                // Increment lost streak
                this.gameManager.GetPlayerPrefs().SetPlayerConsecutiveLostForLevel(this.levelConfig.GetWorldNumber(), this.levelConfig.levelNumber, this.consecutiveLostGames+1);

                // Game over
                endGameModal.OpenModal(0);
                // The modal opens with 0 stars for any failure, cancelled runs included.
                this.DispatchEvent("result-ko");


                // Log user lose
                Firebase.Analytics.FirebaseAnalytics.LogEvent(
					Firebase.Analytics.FirebaseAnalytics.EventLevelEnd,
					LevelEndParameters
				);
            }
        }

        /*---------------------------------- ----------------------------------------------*/


        public void AddGameItem(TCGameItem gameItem)
        {
            // Make sure it hasn't already been added
            if (!gameItems.Contains(gameItem))
            {
                // Each of the item's roles adds it to that role's list. This relies on Awake
                // having created a list for every role type.
                this.gameItems.Add(gameItem);

                // add to roles
                foreach (TCGameRole role in gameItem.roles)
                {
                    gameItemsByRole[role.roleType].Add(gameItem);
                }
            }
        }

        /// <summary>
        /// Removal mirrors AddGameItem and uses the item's roles at the time of the call.
        /// </summary>
        public void RemoveGameItem(TCGameItem gameItem)
        {
            if (gameItems.Contains(gameItem))
            {
                this.gameItems.Remove(gameItem);

                foreach (TCGameRole role in gameItem.roles)
                {
                    gameItemsByRole[role.roleType].Remove(gameItem);
                }
            }
        }

        /// <summary>
        /// Returns the live list, so callers see later registrations. An unknown key yields a new
        /// empty list that is not stored.
        /// </summary>
        public List<TCGameItem> GetGameItemsForRole(TCGameRole.RoleType roleType)
        {
            if (gameItemsByRole.ContainsKey(roleType))
            {
                return gameItemsByRole[roleType];
            }

            return new List<TCGameItem>();
        }

        /// <summary>
        /// Returns the live registry rather than a copy.
        /// </summary>
        public List<TCGameItem> GetGameItems()
        {
            return gameItems;
        }



    }
}
