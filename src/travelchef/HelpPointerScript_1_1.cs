/*
 * Level-specific hint that loops the pointer over two fixed strokes from the collected points,
 * then drags it onto customPoint1 once the play button is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;
using Vector2 = UnityEngine.Vector2;

namespace com.lantavik.travelchef
{
	public class HelpPointerScript_1_1 : HelpPointerScript
	{
		#region Generic methods
		
		protected override IEnumerator InitializeLevelCoroutine()
		{
			yield return new WaitForSecondsRealtime(0.5f);
			// Needs at least seven entries in points: indices 0 to 2 form the first stroke and 3
			// to 6 the second, and the pair repeats 50 times.
			for (int j = 0; j < 50; j++)
			{
				gamePlayBoot.helpPointer.PointerReset();
				yield return gamePlayBoot.helpPointer.MultiDragTo(0, new Vector3[] { points[0].position, points[1].position, points[2].position }, 0.2f, 1, 0.5f, false);
				yield return gamePlayBoot.helpPointer.MultiDragTo(0, new Vector3[] { points[3].position, points[4].position, points[5].position, points[6].position }, 0.2f, 1, 2f, false);
			}
			yield return null;
		}

		protected override IEnumerator EnablePlayButtonCoroutine()
		{
			// Resets even when customPoint1 is null, leaving the pointer idle.
			gamePlayBoot.helpPointer.PointerReset();
			if (customPoint1 != null)
			{
				yield return gamePlayBoot.helpPointer.DragTo(0.1f, customPoint1.position, customPoint1.position, 0.1f, 30);
			}
		}
		
		#endregion
	}
}
