// Stand-in for the Unity engine (UnityEngine): RectTransform's UI members (anchors). Values are kept; no layout.
namespace UnityEngine
{
	public partial class RectTransform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
	}
}
