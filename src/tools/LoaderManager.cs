/*
 * Runs scene transitions behind an animated loading overlay: each new scene is loaded additively
 * and the old one unloaded, while previous, current and next scene names are tracked for reload
 * and Back. An asynchronous open records the target and shows the overlay. When AnimationEvent
 * receives a display-complete event, UnloadPreviousScene removes the old scene. LoadSceneAsync
 * then loads the next one with activation held at 0.9, shows progress, activates it and hides the
 * overlay. The synchronous path pauses time and swaps scenes inside AnimationEvent. Update swaps
 * in the loader camera when no main camera exists and maps Escape to Back.
 */
using com.lantavik.gamemgmt;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.Events;

namespace com.lantavik.tools
{
    public class LoaderManager : GameManagerModule
    {
        [HideInInspector]
        protected string moduleName = "LoaderManager";

        [Header("LoaderManager ---------------")]
        public Camera loaderCamera;

        public GameObject content;

        /// <summary>
        /// When set, Escape calls Back on the frame it is released.
        /// </summary>
        [Header("SETTINGS ---------------")]
        public bool useGenericBack = true;

        /// <summary>
        /// Toggles read by the low-frequency update; each is cleared when handled, so ticking one
        /// in the Inspector runs its show or hide once.
        /// </summary>
        [Header("Debug -----------------------")]
        public bool debugDoShow = false;
        public bool debugDoShowInstant = false;
        public bool debugDoHide = false;
        public bool debugDoHideInstant = false;
        /// <summary>
        /// Fake progress advances by debugUseFakeLoadingProgress per step, so 0.05 takes about 18
        /// steps to reach 0.9.
        /// </summary>
        public bool debugUseFakeLoading = false;
        public float debugUseFakeLoadingProgress = 0.05f;

        [Header("Percentage Loader  -----------------------")]
        public UnityEngine.UI.Image percentImage;
        public UnityEngine.UI.Text percentText;
        /// <summary>
        /// Wrapped around the number, so with the default suffix 45 shows as 45%.
        /// </summary>
        public string percentTextPrefix = string.Empty;
        public string percentTextSuffix = "%";

        /// <summary>
        /// Set true by the display-complete events and false by LoaderHide; LoaderShow uses it to
        /// decide whether to wait for the show animation.
        /// </summary>
        [Header("DO NOT SET -----------------------")]
        public bool isDisplayed;

        /// <summary>
        /// onUnloadScene runs just before an old scene starts unloading, onLoadScene after the new
        /// scene has been made active.
        /// </summary>
        [System.NonSerialized]
        public UnityAction<Scene> onUnloadScene;
        [System.NonSerialized]
        public UnityAction<Scene> onLoadScene;
        /// <summary>
        /// Set in Awake, so with several managers the last one to wake is the one LoaderTools
        /// reaches.
        /// </summary>
        [System.NonSerialized]
        public static LoaderManager lastInstance;

        public string backSceneName = string.Empty;
        /// <summary>
        /// Set to the current scene on each open and used both as the scene to unload and as the
        /// Back target: Back from B to A makes B previous, so a second Back returns to B.
        /// </summary>
        public string previousSceneName = string.Empty;
        public string currentSceneName = string.Empty;
        public Scene currentScene;
        public string nextSceneName = string.Empty;

        /// <summary>
        /// True from the start of an asynchronous unload until the next scene is switched in; opens
        /// requested meanwhile return without effect.
        /// </summary>
        private bool isUnloadingScene = false;

        /// <summary>
        /// Kept between loads so a later load can release this one if it is still waiting to
        /// activate.
        /// </summary>
        private AsyncOperation asyncLoad;
        private AudioListener loaderCameraAudioListener;

        [Header("Animation -----------------------")]
        private Animator animator;
        /// <summary>
        /// Parameter and state names are looked up in the animator's controller and must match it
        /// exactly.
        /// </summary>
        public string animatorDisplayParameter = "isDisplayed";
        public string animatorIsTransitioningSceneParameter = "isTransitioning";
        public string animatorShowLoaderParameter = "showLoader";
        public string animatorTransitioningPercentParameter = "transitionPercent";

        public string animatorDisplayState = "display";
        public string animatorHideState = "hide";

        public float animationSpeed = 1;

        void Awake()
        {
            lastInstance = this;

            // Records the scene active at startup so a reload or the first open has a current
            // name.
            currentScene = SceneManager.GetActiveScene();
            currentSceneName = currentScene.name;
            animator = GetComponent<Animator>();
            // loaderCamera must be assigned, because it is read here; its AudioListener is
            // optional.
            loaderCameraAudioListener = loaderCamera.GetComponent<AudioListener>();
        }
        public override void GMStart()
        {
            // Clears transition state and starts hidden; Update(0) evaluates the animator with no
            // time passing, so the hidden state applies at once.
            animator.SetBool(animatorIsTransitioningSceneParameter, false);
            animator.SetInteger(animatorTransitioningPercentParameter, 0);
            LoaderHide(false);
            animator.Update(0);
        }

        public override void GMUpdateLowFrequency()
        {
            // Handled in this order, so when several toggles are set together the last call made
            // wins.
            if (debugDoHide)
            {
                debugDoHide = false;
                LoaderHide(false);
            }


            if (debugDoShow)
            {
                debugDoShow = false;
                LoaderShow(false);
            }

            if (debugDoHideInstant)
            {
                debugDoHideInstant = false;
                LoaderHide(true);
            }

            if (debugDoShowInstant)
            {
                debugDoShowInstant = false;
                LoaderShow(true);
            }
        }

        // ---------------------------------------------
        // OPEN SCENE
        // ---------------------------------------------
        public void OpenScene(string sceneName)
        {
            // The public openers differ only in flags: this one animates and shows the percentage,
            // NoPercent animates without it, NoAnimation does neither.
            OpenScene(sceneName, true, true);
        }

        public void OpenSceneNoPercent(string sceneName)
        {
            OpenScene(sceneName, true, false);
        }

        public void OpenSceneNoAnimation(string sceneName)
        {
            OpenScene(sceneName, false, false);
        }

        /// <summary>
        /// A reload uses the synchronous path; ReloadSceneAsync uses the asynchronous one without
        /// animation.
        /// </summary>
        public void ReloadScene()
        {
            OpenSceneSync(currentSceneName);
        }

        public void ReloadSceneAsync()
        {
            OpenScene(currentSceneName, false, false);
        }

        // Animated Load Scene
        void OpenScene(string sceneName, bool showAnimation = true, bool showLoader = true)
        {
            // Refused while a transition unloads or loads, so its pending target stays.
            if (isUnloadingScene)
            {
                return;
            }

            // Time scale is reset to 1 before the transition, so the new scene starts unpaused.
            Time.timeScale = 1;
            DebugLog("Open scene Async '" + sceneName + "'");

            // nextSceneName is what the display-complete event acts on; until that event a second
            // open can still replace it.
            nextSceneName = sceneName;
            previousSceneName = currentSceneName;
            animator.SetBool(animatorIsTransitioningSceneParameter, true);
            animator.SetInteger(animatorTransitioningPercentParameter, 0);
            animator.SetBool(animatorShowLoaderParameter, showLoader);
            // The percent display restarts at 0 so the previous run's 100 is not shown.
            percentImage.fillAmount = 0;
            percentText.text = percentTextPrefix + "0" + percentTextSuffix;
            // With no animation the overlay jumps to its display state and the unload starts at
            // once. Otherwise it starts when AnimationEvent receives displayComplete, which
            // LoaderShow also sends straight away if the overlay is already up.
            LoaderShow(!showAnimation);
        }

        public void OpenSceneSync(string sceneName)
        {
            // Refused while a transition unloads or loads, so the game is not left paused and
            // the pending target stays.
            if (isUnloadingScene)
            {
                return;
            }

            // Time stays at 0 until the swap in AnimationEvent sets it back to 1.
            Time.timeScale = 0;
            DebugLog("Open scene Sync '" + sceneName + "'");

            nextSceneName = sceneName;
            previousSceneName = currentSceneName;

            animator.SetBool(animatorIsTransitioningSceneParameter, true);
            animator.SetInteger(animatorTransitioningPercentParameter, 0);
            animator.SetBool(animatorShowLoaderParameter, false);

            // Called directly instead of waiting for an animation, so the scene swap happens
            // within this call.
            AnimationEvent("displayCompleteSync");
        }

        // ----------------------------------------
        // UNLOAD PREVIOUS SCENE
        // ----------------------------------------
        IEnumerator UnloadPreviousScene(string previousSceneName, bool showAnimation = true, UnityAction callback = null)
        {
            // Also set here because LoadSceneAsync can start this coroutine, not only the
            // display-complete events.
            isUnloadingScene = true;
            if (previousSceneName.Length > 0)
            {
                // The scene holding the game manager stays loaded, and a scene that is not loaded
                // is skipped.
                if (gameManager.gameObject.scene.name != previousSceneName)
                {
                    var pScene = SceneManager.GetSceneByName(previousSceneName);
                    if (pScene.isLoaded)
                    {
                        Log("-------- Unloading scene '" + previousSceneName + "'");
                        if (onUnloadScene != null)
                        {
                            // Runs before the unload starts, while the scene's objects still
                            // exist.
                            onUnloadScene(pScene);
                        }

                        var asyncOp = SceneManager.UnloadSceneAsync(previousSceneName);
                        // Polled every 0.02 s of real time, so the next load starts only after the
                        // old scene is gone.
                        yield return new WaitForEndOfFrame();
                        while (!asyncOp.isDone)
                        {
                            yield return new WaitForSecondsRealtime(0.02f);
                        }
                    }
                }
            }

            if (nextSceneName.Length > 0)
            {
                // Passes no unloadSceneAfterwards, so loading does not start another unload.
                // The load clears isUnloadingScene once the next scene becomes the current one.
                StartCoroutine(LoadSceneAsync("", showAnimation));
            }
            else
            {
                // Nothing to load, so the transition ends here and new opens are accepted again.
                isUnloadingScene = false;
            }

            if (callback != null)
            {
                callback();
            }

            UnloadUnusedAssets();
        }

        // ----------------------------------------
        // UNLOAD UNUSED ASSETS
        // ----------------------------------------

        Coroutine unloadUnusedAssetsCoroutine;
        /// <summary>
        /// Waits 0.5 s of real time first. UnloadUnusedAssets stops any earlier run before starting
        /// a new one, so requests in quick succession lead to one unload. Stopping this coroutine
        /// does not cancel an unload that has already begun.
        /// </summary>
        IEnumerator UnloadUnusedAssetsCoroutine()
        {
            yield return new WaitForSecondsRealtime(0.5f);
            Log("-------- Unloading assets");
            var asyncOp = Resources.UnloadUnusedAssets();
            yield return new WaitForSecondsRealtime(0.1f);
            while (!asyncOp.isDone)
            {
                yield return new WaitForSecondsRealtime(0.25f);
            }
        }

        /// <summary>
        /// Makes three passes 0.25 s apart. Each looks up the current scene by name, waits up to
        /// 10000 polls of 0.05 s (about 500 s) for it to load, and then makes it the active scene
        /// if it is loaded and valid.
        /// </summary>
        IEnumerator SetSyncActiveSceneCoroutine()
        {
            for (int i = 0; i < 3; i++)
            {
                yield return new WaitForSecondsRealtime(0.25f);

                currentScene = SceneManager.GetSceneByName(currentSceneName);
                int polls = 0;
                while (!currentScene.isLoaded && polls < 10000)
                {
                    yield return new WaitForSecondsRealtime(0.05f);
                    polls++;
                }

                if (currentScene.isLoaded && currentScene.IsValid())
                {
                    SceneManager.SetActiveScene(currentScene);
                }
            }

            UnloadUnusedAssets();
        }

        // ----------------------------------------
        // LOAD SCENE
        // ----------------------------------------
        IEnumerator LoadSceneAsync(string unloadSceneAfterwards = "", bool showAnimation = true)
        {
            yield return new WaitForEndOfFrame();

            // A load left waiting for activation would hold back the new one, so it is released
            // first.
            if (asyncLoad != null)
            {
                if (!asyncLoad.allowSceneActivation)
                {
                    asyncLoad.allowSceneActivation = true;
                }
            }

            Log("-------- Load next scene '" + nextSceneName + "'");
            asyncLoad = SceneManager.LoadSceneAsync(nextSceneName, LoadSceneMode.Additive);

            // Activation is held, so progress stops at 0.9 until it is released below.
            asyncLoad.allowSceneActivation = false;

            // Real progress is shown unless fake loading is on and the overlay is both displayed
            // and showing the percentage.
            if (!debugUseFakeLoading || !animator.GetBool(animatorDisplayParameter) || !animator.GetBool(animatorShowLoaderParameter))
            {
                while (asyncLoad.progress < 0.9f)
                {
                    // Progress up to 0.9 is stretched to 0-100, so 0.45 becomes 50.
                    int percent = Mathf.Clamp(Mathf.RoundToInt((asyncLoad.progress * 100) / 0.9f), 0, 100);
                    animator.SetInteger(animatorTransitioningPercentParameter, percent);
                    percentImage.fillAmount = percent / 100f;
                    percentText.text = percentTextPrefix + percent + percentTextSuffix;

                    yield return new WaitForSecondsRealtime(0.05f);
                }
            }
            else
            {
                float progress = 0;
                // Ends only when both the real load and the fake counter reach 0.9, so the overlay
                // stays up at least as long as the real load. Random.Range with ints excludes 5,
                // so about one step in five waits 0.2 s instead of 0.1 s.
                while (asyncLoad.progress < 0.9f || progress < 0.9f)
                {
                    progress += debugUseFakeLoadingProgress;
                    int percent = Mathf.Clamp(Mathf.RoundToInt((progress * 100) / 0.9f), 0, 100);
                    percentImage.fillAmount = percent / 100f;
                    percentText.text = percentTextPrefix + percent + percentTextSuffix;
                    animator.SetInteger(animatorTransitioningPercentParameter, percent);

                    if (Random.Range(0, 5) == 0)
                    {
                        yield return new WaitForSecondsRealtime(0.2f);
                    }
                    else
                    {
                        yield return new WaitForSecondsRealtime(0.1f);
                    }
                }
            }

            if (asyncLoad.progress >= 0.9f)
            {
                // Shows 100 percent and clears the transition flags before activation is released.
                animator.SetBool(animatorShowLoaderParameter, false);
                animator.SetInteger(animatorTransitioningPercentParameter, 100);
                percentImage.fillAmount = 1f;
                percentText.text = percentTextPrefix + "100" + percentTextSuffix;
                animator.SetBool(animatorIsTransitioningSceneParameter, false);
                animator.SetBool(animatorShowLoaderParameter, false);
                Log("-------- Show scene");

                // Start automatically when loading is complete
                asyncLoad.allowSceneActivation = true;
                // Scene values are switched before activation completes, so onLoadScene and Back
                // see the new current and previous scenes, and the new scene may open another.
                currentScene = SceneManager.GetSceneByName(nextSceneName);
                currentSceneName = nextSceneName;
                nextSceneName = string.Empty;
                isUnloadingScene = false;
                // Waits in real time until activation completes and progress reports 1.
                while (asyncLoad.progress < 1f)
                {
                    yield return new WaitForSecondsRealtime(0.05f);
                }

                // The scene found by name before activation must be valid before it is made active
                // and passed to onLoadScene.
                if (currentScene.IsValid())
                {
                    SceneManager.SetActiveScene(currentScene);

                    if (onLoadScene != null)
                    {
                        onLoadScene(currentScene);
                    }
                }

                // Hidden instantly only when the transition came through displayCompleteInstant.
                LoaderHide(!showAnimation);
            }

            // Runs only when a scene name is passed; the call from UnloadPreviousScene passes
            // none.
            if (unloadSceneAfterwards.Length > 0)
            {
                StartCoroutine(UnloadPreviousScene(previousSceneName, showAnimation));
            }
        }

        // ----------------------------------------
        //  LOADER DISPLAY/HIDE FUNCTIONS
        // ----------------------------------------
        public void LoaderShow(bool instant = false)
        {
            // If the overlay is already displayed, no show animation will run, so displayComplete
            // is sent at once to keep the transition going.
            animator.speed = animationSpeed;
            if (!isDisplayed)
            {
                animator.SetBool(animatorDisplayParameter, true);
                if (instant)
                {
                    animator.Play(animatorDisplayState);
                    AnimationEvent("displayCompleteInstant");
                }
            }
            else
            {
                AnimationEvent("displayComplete");
            }
        }

        public void LoaderHide(bool instant = false)
        {

            animator.speed = animationSpeed;
            // isDisplayed drops to false at once, even while the hide animation is still playing.
            isDisplayed = false;

            animator.SetBool(animatorDisplayParameter, isDisplayed);
            if (instant)
            {
                animator.Play(animatorHideState);
            }
        }

        // ----------------------------------------
        // ANIMATION EVENTS
        // ----------------------------------------
        public void AnimationEvent(string eventName)
        {
            // The two display-complete events differ in the showAnimation passed on, which decides
            // whether the final hide is animated; the isUnloadingScene check keeps a repeated
            // event from starting a second unload.
            if (eventName == "displayComplete")
            {
                isDisplayed = true;
                Log("displayComplete event");

                if (nextSceneName != string.Empty)
                {
                    if (!isUnloadingScene)
                    {
                        isUnloadingScene = true;
                        StartCoroutine(UnloadPreviousScene(previousSceneName));
                    }
                }
            }

            if (eventName == "displayCompleteInstant")
            {
                Log("displayCompleteInstant event");
                isDisplayed = true;

                if (nextSceneName != string.Empty)
                {
                    if (!isUnloadingScene)
                    {
                        isUnloadingScene = true;
                        StartCoroutine(UnloadPreviousScene(previousSceneName, false));
                    }
                }
            }

            if (eventName == "displayCompleteSync")
            {
                Log("displayCompleteSync event");
                isDisplayed = true;

                // StopCoroutine with a name stops only coroutines started with the same string
                // overload, which is why the start below also uses the name.
                StopCoroutine("SetSyncActiveSceneCoroutine");

                if (nextSceneName != string.Empty)
                {
                    if (!isUnloadingScene)
                    {
                        var prevScene = currentScene;
                        Log("displayCompleteSync Unload scene start");
                        var newSceneName = nextSceneName;
                        nextSceneName = string.Empty;
                        // LoadScene completes in a later frame, so the scene looked up by name
                        // below may not be loaded yet; SetSyncActiveSceneCoroutine waits for it
                        // before making it active.
                        SceneManager.LoadScene(newSceneName, LoadSceneMode.Additive);
                        // As in UnloadPreviousScene, the scene that holds the game manager is
                        // never unloaded.
                        if (gameManager.gameObject.scene.name != prevScene.name)
                        {
                            SceneManager.UnloadSceneAsync(prevScene);
                        }
                        Log("displayCompleteSync Load scene sync complete");
                        currentScene = SceneManager.GetSceneByName(newSceneName);
                        currentSceneName = newSceneName;
                        nextSceneName = string.Empty;
                        StartCoroutine("SetSyncActiveSceneCoroutine");

                        Time.timeScale = 1;
                    }
                }
            }

            // No action is taken when the hide finishes.
            if (eventName == "hideComplete")
            {
            }
        }

        // ----------------------------------------
        // UPDATE
        // ----------------------------------------
        void Update()
        {
            // The loader camera fills in while no main camera exists. Once one exists and more
            // than one camera is counted, it and its listener are turned off: a main camera plus
            // the loader camera counts 2, so the loader camera goes off.
            if (loaderCamera != null)
            {
                if (Camera.main == null)
                {
                    loaderCamera.gameObject.SetActive(true);
                    if (loaderCameraAudioListener != null)
                    {
                        loaderCameraAudioListener.enabled = true;
                    }
                }
                else
                {
                    if (Camera.allCamerasCount > 1)
                    {
                        loaderCamera.gameObject.SetActive(false);
                        if (loaderCameraAudioListener != null)
                        {
                            loaderCameraAudioListener.enabled = false;
                        }
                    }
                }
            }

            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (useGenericBack)
                {
                    Back();
                }
            }
        }

        public void UnloadUnusedAssets()
        {
            if (unloadUnusedAssetsCoroutine != null)
            {
                StopCoroutine(unloadUnusedAssetsCoroutine);
            }
            unloadUnusedAssetsCoroutine = StartCoroutine(UnloadUnusedAssetsCoroutine());
        }

        public void Back()
        {
            // Nothing happens before the first open, while previousSceneName is still empty.
            if (!string.IsNullOrEmpty(previousSceneName))
            {
                OpenScene(previousSceneName);
            }
        }

        public string NameOfSceneByBuildIndex(int buildIndex)
        {
            // Strips folder and extension from the build path: Assets/Scenes/Menu.unity gives
            // Menu. An index with no scene gives an empty path and an empty name.
            var path = SceneUtility.GetScenePathByBuildIndex(buildIndex);
            if (path.Length == 0)
            {
                return string.Empty;
            }

            var slash = path.LastIndexOf('/');
            var name = path.Substring(slash + 1);
            var dot = name.LastIndexOf('.');
            return name.Substring(0, dot);
        }

        public void Log(string msg)
        {
            DebugLog(msg);
        }
    }
}
