using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;
using Vector2 = UnityEngine.Vector2;

namespace com.lantavik.travelchef
{
	public class HelpPointerScriptTutorial : HelpPointerScript
	{
		#region Exposed Variables
		[TabGroup("*Tutorial")]
		public bool showTutorial;
		
		[TabGroup("*Tutorial")]
		public bool showPlayButton;
		
		[TabGroup("*Tutorial")]
		public bool showMagnifierTutorial;
		
		[TabGroup("*Tutorial")]
		public Transform line1PointsTransform;		
		[TabGroup("*Tutorial")]
		public Transform line2PointsTransform;		
		[TabGroup("*Tutorial")]
		public Transform line3PointsTransform;		
		[TabGroup("*Tutorial")]
		public Transform playButtonTransform;

		/// <summary>
		/// Set when ShowTutorialCoroutine begins and cleared only by Hide, so after one showing
		/// further Show calls do nothing until Hide runs; the play-button hint also depends on it.
		/// </summary>
		[TabGroup("DoNotSet")]
		private bool isActive = false;
		#endregion
		
		#region Generic methods
		private Coroutine showTutorialCoroutine;
		
		protected override void StopCoroutines()
		{
			// Also stops the tutorial loop; isActive is left unchanged here, so the play-button
			// hint can still run after a cancel.
			base.StopCoroutines();
			
			if (showTutorialCoroutine != null)
			{
				StopCoroutine(showTutorialCoroutine);
			}
		}
		
		public override void OnStartDrawing(GamePlayManager gamePlayManager)
		{
			base.OnStartDrawing(gamePlayManager);
			
			showMagnifierTutorial = false;
			gamePlayBoot.helpPointer.DisableMagnifier();
		}
		
		/// <summary>
		/// Joins consecutive positions with Gizmos.DrawLine; fewer than two positions draw nothing.
		/// </summary>
		protected void DrawGizmos(Vector3[] positions)
		{
			if (positions.Length > 1)
			{
				Vector3 previous = positions[0];
				for (int i = 1; i < positions.Length; i++)
				{
					Gizmos.DrawLine(previous, positions[i]);
					previous = positions[i];
				}
			}
		}
		
		protected void OnDrawGizmos()
		{
			List<Vector3> positions = new List<Vector3>();

			// Iterating a Transform visits its direct children in sibling order, so reordering
			// children reorders the drawn path.
			if (line1PointsTransform != null && line1PointsTransform.childCount > 1)
			{
				Gizmos.color = Color.magenta;
				positions.Clear();
				foreach (Transform point in line1PointsTransform)
				{
					positions.Add(point.position);
				}
				
				DrawGizmos(positions.ToArray());
			}
			
			if (line2PointsTransform != null && line2PointsTransform.childCount > 1)
			{
				Gizmos.color = Color.green;
				positions.Clear();
				foreach (Transform point in line2PointsTransform)
				{
					positions.Add(point.position);
				}
				
				DrawGizmos(positions.ToArray());
			}
			
			if (line3PointsTransform != null && line3PointsTransform.childCount > 1)
			{
				Gizmos.color = Color.cyan;
				positions.Clear();
				foreach (Transform point in line3PointsTransform)
				{
					positions.Add(point.position);
				}
				
				DrawGizmos(positions.ToArray());
			}
		}
		
		[Title("SHOW TUTORIAL")]
		[PropertyOrder(-1), Button(ButtonSizes.Large)]
		public void ShowTutorial()
		{
			// Clearing showTutorial makes this manual showing a single pass, and calling Hide
			// before Show clears isActive so Show is not ignored.
			showTutorial = false;
			Hide();
			Show();
		}
		
		public void HideTutorial()
		{
			Hide();
		}
		
		[Title("TRACE TUTORIAL")]
		[PropertyOrder(-1), Button(ButtonSizes.Medium)]
		public void TraceTutorial()
		{
			// Started by method name and not stored, so Hide and StopCoroutines do not cancel it.
			StartCoroutine("TraceTutorialCoroutine");
		}
		
		/// <summary>
		/// Waits 0.5 real-time seconds before each usable line and before PlaySimulation; with all
		/// three lines that adds up to 2 seconds, unaffected by Time.timeScale.
		/// </summary>
		private IEnumerator TraceTutorialCoroutine()
		{
			gamePlayBoot.gamePlayManager.drawerManager.ResetAllDrawers();
			
			List<Vector2> positions = new List<Vector2>();

			if (line1PointsTransform != null && line1PointsTransform.childCount > 1)
			{
				yield return new WaitForSecondsRealtime(0.5f);
				Debug.Log($"Draw {line1PointsTransform.childCount} points. Line 1");
				positions.Clear();
				foreach (Transform point in line1PointsTransform)
				{
					// Storing a Vector3 position in the Vector2 list drops the z coordinate.
					positions.Add(point.position);
				}

				gamePlayBoot.gamePlayManager.drawerManager.DrawPoints(positions.ToArray());
			}
			
			if (line2PointsTransform != null && line2PointsTransform.childCount > 1)
			{
				yield return new WaitForSecondsRealtime(0.5f);
				Debug.Log($"Draw {line2PointsTransform.childCount} points. Line 2");
				positions.Clear();
				foreach (Transform point in line2PointsTransform)
				{
					positions.Add(point.position);
				}
				
				gamePlayBoot.gamePlayManager.drawerManager.DrawPoints(positions.ToArray());
			}
			
			if (line3PointsTransform != null && line3PointsTransform.childCount > 1)
			{
				yield return new WaitForSecondsRealtime(0.5f);
				Debug.Log($"Draw {line3PointsTransform.childCount} points. Line 3");
				positions.Clear();
				foreach (Transform point in line3PointsTransform)
				{
					positions.Add(point.position);
				}
				
				gamePlayBoot.gamePlayManager.drawerManager.DrawPoints(positions.ToArray());
			}

			yield return new WaitForSecondsRealtime(0.5f);
			gamePlayBoot.gamePlayManager.PlaySimulation();
		}
		
		public void Show()
		{
			// StartCoroutine runs the coroutine up to its first yield immediately, so isActive is
			// already true when this returns.
			if (!isActive)
			{
				gamePlayBoot.helpPointer.PointerReset();
				showTutorialCoroutine = StartCoroutine(ShowTutorialCoroutine());
				gamePlayBoot.gamePlayManager.DisableSupplyBox();
			}
		}
		
		public void Hide()
		{
			isActive = false;
			gamePlayBoot.helpPointer.PointerReset();
			StopCoroutines();
		}
		
		protected IEnumerator ShowTutorialCoroutine()
		{
			isActive = true;
			List<Vector3> positions = new List<Vector3>();

			if (line1PointsTransform != null && line1PointsTransform.childCount > 1)
			{
				yield return new WaitForSecondsRealtime(0.5f);
				// One pass for a manual showing; 50 passes when showTutorial is set.
				int iterations = 1;
				if (showTutorial)
				{
					iterations = 50;
				}
				for (int j = 0; j < iterations; j++)
				{
					gamePlayBoot.helpPointer.PointerReset();

					if (line1PointsTransform != null && line1PointsTransform.childCount > 1)
					{
						positions.Clear();
						foreach (Transform point in line1PointsTransform)
						{
							positions.Add(point.position);
						}

						yield return gamePlayBoot.helpPointer.MultiDragTo(0, positions.ToArray(), 0.2f, 1, 0.5f, showMagnifierTutorial);
					}

					if (line2PointsTransform != null && line2PointsTransform.childCount > 1)
					{
						positions.Clear();
						foreach (Transform point in line2PointsTransform)
						{
							positions.Add(point.position);
						}
						
						yield return gamePlayBoot.helpPointer.MultiDragTo(0, positions.ToArray(), 0.2f, 1, 0.5f, false);
					}
					
					if (line3PointsTransform != null && line3PointsTransform.childCount > 1)
					{
						positions.Clear();
						foreach (Transform point in line3PointsTransform)
						{
							positions.Add(point.position);
						}
						
						yield return gamePlayBoot.helpPointer.MultiDragTo(0, positions.ToArray(), 0.2f, 1, 0.5f, false);
					}
					
					// A single pass ends without a pause; when looping, the wait is 1 second while
					// the magnifier hint is on and 8 seconds otherwise.
					if (iterations > 1)
					{
						if (showMagnifierTutorial)
						{
							yield return new WaitForSecondsRealtime(1f);
						}
						else
						{
							yield return new WaitForSecondsRealtime(8f);
						}
					}
				}
			}
				
			yield return null;
		}

		protected override IEnumerator InitializeLevelCoroutine()
		{
			if (showTutorial && line1PointsTransform != null && line1PointsTransform.childCount > 1)
			{
				Show();
			}
			yield return null;
		}

		protected override IEnumerator EnablePlayButtonCoroutine()
		{
			// Requires the tutorial to have been shown and not hidden; the button position is
			// passed as both DragTo targets.
			if (isActive && showPlayButton && playButtonTransform != null)
			{
				gamePlayBoot.helpPointer.PointerReset();
				yield return gamePlayBoot.helpPointer.DragTo(0.1f, playButtonTransform.position, playButtonTransform.position, 0.1f, 30);
			}
		}
		
		#endregion
	}
}
