/*
 * Inspector-facing bridge between scene objects and the singleton GamePlayManager. In Start it
 * adds itself to the manager's gamePlayManagerTools collection and chains each non-null UnityEvent
 * onto the manager's matching C# event, so reactions to level stages can be wired without code.
 * When no manager instance exists, it fires onStartNoGameplay instead. The public no-argument
 * methods send commands back to the manager and do nothing when it is absent, which lets them be
 * picked as UnityEvent or button targets.
 */
using System;
using com.lantavik.tools;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace com.lantavik.travelchef
{
	public class GamePlayManagerTools : MonoBehaviour
	{
		/// <summary>
		/// Pairs a free-form name with listeners so TriggerEvent can fire them by string.
		/// </summary>
		[Serializable]
		public class GamePlayEvent
		{
			public string                 eventName;
			public UnityEvent eventListener;
		}
		
		#region Exposed Variables
		[TabGroup("Events")]
		public UnityEvent onStartGameplay;
		[TabGroup("Events")]
		public UnityEvent onStartNoGameplay;

		[TabGroup("Events")]
		public UnityEvent onStartDrawing;
		[TabGroup("Events")]
		public UnityEvent onEvaluateInk;
		[TabGroup("Events")]
		public UnityEvent onDisablePlayButton;
		[TabGroup("Events")]
		public UnityEvent onEnablePlayButton;
		[TabGroup("Events")]
		public UnityEvent onLineConsumed;
		[TabGroup("Simulation")]
		public UnityEvent onPlaySimulation;
		
		[TabGroup("Simulation")]
		[Title("Simulation Stopped. Start animations")]
		public UnityEvent onEndSimulationStart;
		[TabGroup("Simulation")]
		public UnityEvent onEndSimulationStartOk;	
		[TabGroup("Simulation")]
		public UnityEvent onEndSimulationStartKo;

		[TabGroup("Simulation")]
		[Title("Simulation Stopped & animations completed")]
		public UnityEvent onEndSimulation;
		[TabGroup("Simulation")]
		public UnityEvent onEndSimulationOk;
		[TabGroup("Simulation")]
		public UnityEvent onEndSimulationKo;
		
		[TabGroup("Generic events")]
		public GamePlayEvent[] eventListeners;

		#endregion
		
		#region Generic methods
		public GamePlayManager Manager()
		{
			return GamePlayManager.instance;
		}

		/// <summary>
		/// Invokes every entry whose name equals eventName exactly (ordinal, case-sensitive);
		/// duplicate names all fire in array order, and an unknown name does nothing.
		/// </summary>
		public void TriggerEvent(string eventName)
		{
			foreach (GamePlayEvent gamePlayEvent in eventListeners)
			{
				if (gamePlayEvent.eventName == eventName)
				{
					gamePlayEvent.eventListener.Invoke();
				}
			}
		}
		
		void Start()
		{
			// Subscription happens in Start, so manager events raised before this object's Start
			// never reach these UnityEvents.
			if (Manager() != null)
			{
				Manager().gamePlayManagerTools.Add(this);

				// The null test runs once here; a UnityEvent that is null at this point stays
				// unsubscribed even if assigned later.
				if (onStartGameplay != null)
				{
					Manager().onStartEvent += delegate() { onStartGameplay.Invoke(); };	
				}
				if (onStartDrawing != null)
				{
					Manager().onStartDrawingEvent += delegate() { onStartDrawing.Invoke(); };	
				}
				if (onEvaluateInk != null)
				{
					Manager().onEvaluateInkEvent += delegate() { onEvaluateInk.Invoke(); };	
				}
				if (onLineConsumed != null)
				{
					Manager().onLineConsumedEvent += delegate() { onLineConsumed.Invoke(); };	
				}
				if (onDisablePlayButton != null)
				{
					Manager().onDisablePlayButtonEvent += delegate() { onDisablePlayButton.Invoke(); };	
				}
				if (onEnablePlayButton != null)
				{
					Manager().onEnablePlayButtonEvent += delegate() { onEnablePlayButton.Invoke(); };	
				}
				if (onPlaySimulation != null)
				{
					Manager().onPlaySimulationEvent += delegate() { onPlaySimulation.Invoke(); };	
				}
				if (onEndSimulationStart != null)
				{
					Manager().onEndSimulationStartEvent += delegate() { onEndSimulationStart.Invoke(); };	
				}
				if (onEndSimulationStartOk != null)
				{
					Manager().onEndSimulationStartOkEvent += delegate() { onEndSimulationStartOk.Invoke(); };	
				}
				if (onEndSimulationStartKo != null)
				{
					Manager().onEndSimulationStartKoEvent += delegate() { onEndSimulationStartKo.Invoke(); };	
				}
				// Subscribed unconditionally because the null checks run on each call:
				// onEndSimulation fires first, then onEndSimulationOk when success is true or
				// onEndSimulationKo when it is false.
				Manager().onEndSimulationEvent += delegate(bool success) 
				{
					if (onEndSimulation != null)
					{
						onEndSimulation.Invoke();
					}
					if (onEndSimulationOk != null && success)
					{
						onEndSimulationOk.Invoke();
					}
					if (onEndSimulationKo != null && !success)
					{
						onEndSimulationKo.Invoke();
					}
				};
			}
			else
			{
				if (onStartNoGameplay != null)
				{
					onStartNoGameplay.Invoke();
				}
			}
		}
		
		/// <summary>
		/// Each forwarding method re-reads GamePlayManager.instance, so it acts on whichever
		/// manager exists at call time and silently does nothing without one.
		/// </summary>
		public void ReloadLevel()
		{
			if (Manager() != null)
			{
				Manager().ReloadLevel();
			}
		}
		/// <summary>
		/// Pause(true) here and Pause(false) in UnpauseDrawing toggle the manager's drawerManager.
		/// </summary>
		public void PauseDrawing()
		{
			if (Manager() != null)
			{
				Manager().drawerManager.Pause(true);
			}
		}
		public void UnpauseDrawing()
		{
			if (Manager() != null)
			{
				Manager().drawerManager.Pause(false);
			}
		}
		public void PlaySimulation()
		{
			if (Manager() != null)
			{
				Manager().PlaySimulation();
			}
		}
		public void CancelSimulation()
		{
			if (Manager() != null)
			{
				Manager().CancelSimulation();
			}
		}
		public void EndSimulation()
		{
			if (Manager() != null)
			{
				Manager().EndSimulation();
			}
		}
		
		#endregion
	}
}
