// Stand-in for the Unity engine (UnityEngine): 2D rendering components — Sprite, Renderer, SpriteRenderer, LineRenderer,
// TrailRenderer, SortingLayer, Gizmos. Values are kept and bounds are computed; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }          // in pixels from the rect's bottom-left, as in Unity
		public float pixelsPerUnit { get; private set; }

		Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit,
				pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture != null ? texture.name : "" };
		}

		// Host: a blank centred sprite of the given size in world units, standing in for art the project doesn't have.
		public static Sprite Placeholder(string name, float width = 1f, float height = 1f)
		{
			const float ppu = 16f;
			var tex = new Texture2D(Math.Max(1, (int)Math.Round(width * ppu)), Math.Max(1, (int)Math.Round(height * ppu))) { name = name };
			Sprite s = Create(tex, new Rect(0, 0, width * ppu, height * ppu), new Vector2(0.5f, 0.5f), ppu);
			s.name = name;
			return s;
		}

		// Local bounds in world units, around the pivot.
		public Bounds bounds
		{
			get
			{
				Vector2 size = new Vector2(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit);
				Vector2 centre = new Vector2((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit);
				return new Bounds(new Vector3(centre.x, centre.y, 0f), new Vector3(size.x, size.y, 0f));
			}
		}
	}

	public static class SortingLayer
	{
		static readonly List<string> names = new List<string> { "Default" };

		// Any name the project uses counts as a defined layer; "Default" is 0.
		public static int NameToID(string name)
		{
			int i = names.IndexOf(name);
			if (i < 0) { names.Add(name); i = names.Count - 1; }
			return i;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingLayerID;

		// World-space box; a renderer with nothing to show is a point at its position.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// Axis-aligned world box around local points taken through the transform.
		internal Bounds WorldBox(IList<Vector3> localPoints)
		{
			Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
			foreach (Vector3 lp in localPoints)
			{
				Vector3 p = transform.TransformPoint(lp);
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Bounds b = sprite.bounds;
				Vector3 mn = b.min, mx = b.max;
				return WorldBox(new[] { new Vector3(mn.x, mn.y, 0f), new Vector3(mx.x, mn.y, 0f), new Vector3(mn.x, mx.y, 0f), new Vector3(mx.x, mx.y, 0f) });
			}
		}
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];
		public Gradient colorGradient = new Gradient();

		public int positionCount
		{
			get { return positions.Length; }
			set { Array.Resize(ref positions, Math.Max(0, value)); }
		}
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	// No trail is simulated: nothing reads its points, so Clear has none to drop.
	public sealed class TrailRenderer : Renderer
	{
		public void Clear() { }
	}

	// Gizmos are drawn in the editor only; the calls are accepted and nothing is drawn.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
