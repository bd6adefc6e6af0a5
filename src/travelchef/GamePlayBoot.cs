/*
 * Connects the level's GamePlayManager to its help-pointer objects. On Awake it registers itself
 * with the manager found in its parents and gathers the HelpPointerScript and HelpPointer from its
 * children. It then subscribes to the manager's start, start-drawing, enable-play-button and
 * play-simulation events. Each event is forwarded to the matching HelpPointerScript method, so the
 * script follows the level's flow without holding the manager itself.
 */
using System;
using com.lantavik.tools;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace com.lantavik.travelchef
{
	public class GamePlayBoot : MonoBehaviour
	{
		#region Exposed Variables
		
		[TabGroup("References")]
		public GameObject pointsContent;
		
		[TabGroup("DoNotSet")]
		public HelpPointer helpPointer;
		[TabGroup("DoNotSet")]
		public HelpPointerScript helpPointerScript;
		[TabGroup("DoNotSet")]
		public HelpPointerScriptTutorial helpPointerScriptTutorial;

		[HideInInspector]
		public GamePlayManager gamePlayManager;

		#endregion
		
		#region Generic methods
		
		void Awake()
		{
			// A GamePlayManager must exist on this object or a parent; otherwise the next line
			// throws NullReferenceException.
			gamePlayManager = GetComponentInParent<GamePlayManager>();
			gamePlayManager.gameplayBoot = this;

			// Passing true also finds components on inactive children, and the lookup matches
			// derived scripts, so a tutorial or level-specific subclass becomes helpPointerScript.
			// Initialize reads pointsContent, so that field must be set before Awake.
			helpPointerScript = GetComponentInChildren<HelpPointerScript>(true);
			helpPointerScriptTutorial = GetComponentInChildren<HelpPointerScriptTutorial>(true);
			if (helpPointerScript != null)
			{
				helpPointerScript.Initialize(this);
			}
			
			if (helpPointer == null)
			{
				// Only searched when not assigned in the inspector, and without includeInactive,
				// so an inactive HelpPointer is not found.
				helpPointer = GetComponentInChildren<HelpPointer>();
			}
			
			gamePlayManager.onStartEvent += delegate(){
				OnInitializeLevel(gamePlayManager);				
			};			
			gamePlayManager.onStartDrawingEvent += delegate(){
				OnStartDrawing(gamePlayManager);				
			};				
			gamePlayManager.onEnablePlayButtonEvent += delegate(){
				OnEnablePlayButton(gamePlayManager);				
			};			
			gamePlayManager.onPlaySimulationEvent += delegate(){
				OnPlaySimulation(gamePlayManager);				
			};
		}
		
		/// <summary>
		/// Both targets are optional; a missing HelpPointer or script is simply skipped.
		/// </summary>
		protected void OnInitializeLevel(GamePlayManager gamePlayManager)
		{
			if (helpPointer != null)
			{
				helpPointer.Initialize();
			}
			if (helpPointerScript != null)
			{
				helpPointerScript.InitializeLevel(gamePlayManager);
			}
		}		
		
		protected void OnStartDrawing(GamePlayManager gamePlayManager)
		{
			if (helpPointerScript != null)
			{
				helpPointerScript.StartDrawing(gamePlayManager);
			}
		}		
		
		protected void OnEnablePlayButton(GamePlayManager gamePlayManager)
		{
			if (helpPointerScript != null)
			{
				helpPointerScript.EnablePlayButton(gamePlayManager);
			}
		}		
		
		protected void OnPlaySimulation(GamePlayManager gamePlayManager)
		{
			if (helpPointerScript != null)
			{
				helpPointerScript.PlaySimulation(gamePlayManager);
			}
		}		
		
		#endregion
	}
}
