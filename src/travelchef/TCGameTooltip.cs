/*
 * Tooltip showing one food sprite that follows the GamePlayManager phases. Start hides the content
 * and hooks the manager's start, drawing and simulation events. The start event shows the content
 * after a delay; if drawing or the simulation begins first, the content stays hidden and that
 * phase's event is not raised. Once shown, started stays true, so later phases raise
 * onStartDrawing and onPlaySimulation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

namespace com.lantavik.travelchef
{
	public class TCGameTooltip : MonoBehaviour
	{
        [Title("UPDATE UI")]
        [PropertyOrder(-1)]
        [Button(ButtonSizes.Large)]
        public void DoUpdateUI()
        {
            UpdateUI();
        }

		[BoxGroup()]
        [OnValueChanged("DoUpdateUI")]
        [DisableInPrefabAssets]
        public FoodScriptableObject food1Object = null;
		[BoxGroup()]
        [OnValueChanged("DoUpdateUI")]
        [DisableInPrefabAssets]
        public bool foodVisible = true;

        [Space]

		[TabGroup("Events")]
        public UnityEvent onStart;
		[TabGroup("Events")]
        public UnityEvent onStartDrawing;
		[TabGroup("Events")]
        public UnityEvent onPlaySimulation;

        [TabGroup("Settings")]
        public bool startRandomDelay = false;
        [Range(0f, 2f)]
        [TabGroup("Settings")]
        public float startRandomDelayMax = 1f;
        [Range(0, 6)]
        [TabGroup("Settings")]
        public int startDelayIterations = 2;
        [TabGroup("Settings")]
        public float startDelayTime = 0.25f;
        [TabGroup("Settings")]
        public Transform content;
        [TabGroup("Settings")]
        public SpriteRenderer food1;
        [TabGroup("Settings")]
        public bool isConsume = false;

        [TabGroup("DoNotSet")]
        public GamePlayManager gameplayManager;

        [TabGroup("Debug")]
		public bool debugMode = false;
        private bool awake = false;
		private Coroutine startCoroutine;
        private bool started = false;

        #region INIT
        /// <summary>
        /// Clears the sprite first, so with no food1Object the renderer stays empty and keeps its
        /// previous active state; the rotation is reset only when a food is set.
        /// </summary>
        private void UpdateUI()
		{
            Awake();

            if (food1 != null)
            {
				food1.sprite = null;
                if (food1Object != null)
                {
                   food1.sprite = food1Object.foodImage;
            		food1.transform.rotation = Quaternion.Euler(Vector3.zero);
                    food1.gameObject.SetActive(foodVisible);
                }
            }
		}
        private void Awake()
        {
            if(awake)
                return;

            awake = true;
        }
        private void Start()
        {
            Awake();
            UpdateUI();
            content.gameObject.SetActive(false);
            gameplayManager = GamePlayManager.instance;
			if(gameplayManager != null)
			{
				// Each start event launches a new delayed show; startCoroutine keeps only the
				// latest handle for the phase handlers to stop.
				gameplayManager.onStartEvent += delegate{
                    Log("OnStartCoroutine()");
					startCoroutine = StartCoroutine(OnStartCoroutine());
				};
				gameplayManager.onStartDrawingEvent += delegate{
					OnStartDrawing();
				};
				gameplayManager.onPlaySimulationEvent += delegate{
					OnPlaySimulation();
				};
			}
        }
		private IEnumerator OnStartCoroutine()
		{		
			// Waits one frame, then startDelayIterations × startDelayTime real seconds: with
			// defaults 2 and 0.25 that is 0.5 s, plus up to startRandomDelayMax when
			// startRandomDelay is on.
			yield return null;
            if(startRandomDelay)
                yield return new WaitForSecondsRealtime(startDelayIterations*startDelayTime + UnityEngine.Random.Range(0f, startRandomDelayMax));
            else
                yield return new WaitForSecondsRealtime(startDelayIterations*startDelayTime);
            Log("OnStart()");
            OnStart();
		}
        private void OnStart()
		{
			// started never returns to false, so a later start event neither refreshes the UI nor
			// raises onStart again.
			if(!started)
			{
				started = true;
				UpdateUI();
                content.gameObject.SetActive(true);
				if(onStart!=null)
					onStart.Invoke();
			}
		}
        private void OnStartDrawing()
		{
            // Stopping the pending coroutine means a tooltip still waiting out its delay never
            // shows in this phase.
            if(startCoroutine!=null)
    			StopCoroutine(startCoroutine);
            
            if(!started)
            {
                Log("OnStartDrawing() Aborted");
				content.gameObject.SetActive(false);
                return;
            }

            Log("OnStartDrawing()");
			if(onStartDrawing!=null)
                onStartDrawing.Invoke();
		}
        private void OnPlaySimulation()
		{
            if(startCoroutine!=null)
    			StopCoroutine(startCoroutine);

            if(!started)
            {
                Log("OnPlaySimulation() Aborted");
				content.gameObject.SetActive(false);
                return;
            }

            Log("OnPlaySimulation()");
			if(onPlaySimulation!=null)
                onPlaySimulation.Invoke();
		}
		#endregion

		public void Log(string msg)
        {
            if(debugMode)
                Debug.Log("TCGameTooltip '" + gameObject.name + "': " + msg);
        }
    }
}
