// Stand-in for the Unity engine (UnityEngine.UI and UnityEngine.CanvasGroup): Graphic, Image, Text, Button,
// VerticalLayoutGroup. Values are kept; there is no layout or drawing. The host clicks a button with Button.Press().
using UnityEngine.Events;

namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		float groupAlpha = 1f;
		public float alpha { get { return groupAlpha; } set { groupAlpha = Mathf.Clamp01(value); } }
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		float fill = 1f;
		public Sprite sprite;
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;

		UnityEvent clicked = new UnityEvent();
		public UnityEvent onClick { get { return clicked; } }

		// Host: a player's tap on the button. Invokes onClick when Unity would let the tap through; returns whether it did.
		public bool Press()
		{
			if (!Interactable() || !ReceivesPointer()) return false;
			clicked.Invoke();
			return true;
		}

		// the component is active and enabled, interactable, and no enclosing CanvasGroup turns interaction off
		bool Interactable()
		{
			if (!interactable || !isActiveAndEnabled) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && !g.interactable) return false;
			}
			return true;
		}

		// A pointer reaches it only when no enclosing CanvasGroup stops raycasts.
		bool ReceivesPointer()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && !g.blocksRaycasts) return false;
			}
			return true;
		}
	}

	public class VerticalLayoutGroup : MonoBehaviour { }
}
