/*
 * Base behaviour for the hint pointer that demonstrates moves in a level. GamePlayBoot calls
 * Initialize once to collect the guide points, then forwards level start, drawing start,
 * play-button enabling and simulation start. Each public entry point runs an overridable hook;
 * level start and play button also start an overridable coroutine whose handle is kept so
 * StopCoroutines can cancel it. Subclasses put their animation in those coroutines, and the hooks
 * may stop them and reset gamePlayBoot.helpPointer, which must be set.
 */
using System.Collections;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace com.lantavik.travelchef
{
	public class HelpPointerScript : MonoBehaviour
	{
		#region Exposed Variables
		
		[HideInInspector]
		public GamePlayBoot gamePlayBoot;
		[HideInInspector]
		public WorldLevelScriptableObject levelConfig;
		
		public bool hideOnDrawInProduction;

		[TabGroup("Custom Points")]
		public Transform customPoint1;	
		[TabGroup("Custom Points")]
		public Transform customPoint2;	
		[TabGroup("Custom Points")]
		public Transform customPoint3;	
		
		[TabGroup("Do not set")]
		public Transform[] points;

		#endregion
		
		#region Generic methods
		
		private Coroutine initializeCoroutine;
		private Coroutine playButtonCoroutine;

		public void Initialize(GamePlayBoot gamePlayBoot)
		{	
			this.gamePlayBoot = gamePlayBoot;
			if (this.gamePlayBoot.pointsContent != null)
			{
				Transform[] pointsArray = this.gamePlayBoot.pointsContent.GetComponentsInChildren<Transform>();
				// GetComponentsInChildren returns pointsContent itself plus its active
				// descendants, so one slot is dropped for the root; a root with 7 child points
				// returns 8 transforms, and points gets length 7, parent before children.
				points = new Transform[pointsArray.Length-1];
				int i = 0;
				foreach (Transform transform in pointsArray)
				{
					if (transform.gameObject != this.gamePlayBoot.pointsContent.gameObject)
					{
						points[i] = transform;
						i++;
					}
				}
			}
		}

		public void InitializeLevel(GamePlayManager gamePlayManager)
		{
			OnInitializeLevel(gamePlayManager);
			
			initializeCoroutine = StartCoroutine(InitializeLevelCoroutine());
			
		}

		protected virtual IEnumerator InitializeLevelCoroutine()
		{
			yield return null;
		}
		
		protected virtual void StopCoroutines()
		{
			if (initializeCoroutine != null)
			{
				StopCoroutine(initializeCoroutine);
			}
			if (playButtonCoroutine != null)
			{
				StopCoroutine(playButtonCoroutine);
			}
		}

		public void StartDrawing(GamePlayManager gamePlayManager)
		{
			OnStartDrawing(gamePlayManager);
		}

		public void EnablePlayButton(GamePlayManager gamePlayManager)
		{
			OnEnablePlayButton(gamePlayManager);
			// OnEnablePlayButton may stop coroutines first; starting the new coroutine afterwards
			// keeps it from being cancelled by that call.
			playButtonCoroutine = StartCoroutine(EnablePlayButtonCoroutine());
		}

		protected virtual IEnumerator EnablePlayButtonCoroutine()
		{
			yield return null;
		}

		public void PlaySimulation(GamePlayManager gamePlayManager)
		{
			OnPlaySimulation(gamePlayManager);
		}

		public virtual void OnInitializeLevel(GamePlayManager gamePlayManager)
		{
		}

		public virtual void OnStartDrawing(GamePlayManager gamePlayManager)
		{
			// Drawing cancels the hint only in a non-development player build with
			// hideOnDrawInProduction set; in the editor and in development builds the animation
			// keeps running.
			if (!Application.isEditor && !Debug.isDebugBuild && hideOnDrawInProduction)
			{
				StopCoroutines();
				gamePlayBoot.helpPointer.PointerReset();
			}
		}

		public virtual void OnEnablePlayButton(GamePlayManager gamePlayManager)
		{
			if (!Application.isEditor && !Debug.isDebugBuild && hideOnDrawInProduction)
			{
				StopCoroutines();
				gamePlayBoot.helpPointer.PointerReset();
			}
		}

		public virtual void OnPlaySimulation(GamePlayManager gamePlayManager)
		{
			// Unlike the drawing and play-button hooks, starting the simulation always cancels and
			// resets the hint.
			StopCoroutines();
			gamePlayBoot.helpPointer.PointerReset();
		}
		
		#endregion
	}
}
