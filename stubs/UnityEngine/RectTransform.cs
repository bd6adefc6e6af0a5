// Stand-in for the Unity engine (UnityEngine): RectTransform's UI members (anchors, pivot, size, anchored position, rect).
// Values are kept; no layout. anchoredPosition is the x,y of localPosition.
namespace UnityEngine
{
	public partial class RectTransform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		public Vector2 anchoredPosition
		{
			get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		// The rectangle in local space around the pivot (sizeDelta taken as the size, as for anchors that meet in a point).
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}
}
