using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace com.lantavik.ui{
	/// <summary>
	/// Two-colour background: graphicA takes colour A and graphicB colour B. Colours are set at
	/// once or blended over transitionDuration seconds of real time, so a paused game still
	/// finishes the blend.
	/// </summary>
	public class GradientLerp : MonoBehaviour
    {
		[Header("References -----------------------")]
		public Graphic graphicA;
		public Graphic graphicB;

		[Header("Settings -----------------------")]
		public float transitionDuration = 0.5f;

		[Header("Do not set -----------------------")]
		public Color colorA = Color.white;
		public Color colorB = Color.white;

		private Coroutine transition;

		public void SetGradientColors(Color a, Color b)
        {
			StopTransition();
			ApplyColors(a, b);
		}

		/// <summary>
		/// Blends from the colours shown now; an inactive object or a zero duration sets them at
		/// once.
		/// </summary>
		public void DoGradientTransition(Color a, Color b)
        {
			StopTransition();
			if (!isActiveAndEnabled || transitionDuration <= 0)
			{
				ApplyColors(a, b);
				return;
			}
			transition = StartCoroutine(GradientTransition(colorA, colorB, a, b));
		}

		private IEnumerator GradientTransition(Color fromA, Color fromB, Color toA, Color toB)
        {
			float time = 0;
			while (time < transitionDuration)
			{
				yield return null;
				time += Time.unscaledDeltaTime;
				float t = time / transitionDuration;
				ApplyColors(Color.Lerp(fromA, toA, t), Color.Lerp(fromB, toB, t));
			}
			transition = null;
		}

		private void StopTransition()
        {
			if (transition != null)
			{
				StopCoroutine(transition);
				transition = null;
			}
		}

		private void ApplyColors(Color a, Color b)
        {
			colorA = a;
			colorB = b;
			if (graphicA != null)
			{
				graphicA.color = a;
			}
			if (graphicB != null)
			{
				graphicB.color = b;
			}
		}
    }
}
