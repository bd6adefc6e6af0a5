// Stand-in for the Unity engine (UnityEngine): 2D rendering components — Sprite, Renderer, SpriteRenderer, LineRenderer,
// TrailRenderer, SortingLayer, Gizmos. Values are kept and bounds are computed; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		Vector2 size;       // in world units, centred on the object

		Sprite() { }

		// Host: a blank centred sprite of the given size in world units, standing in for art the project doesn't have.
		public static Sprite Placeholder(string name, float width = 1f, float height = 1f)
		{
			const float ppu = 16f;
			var tex = new Texture2D(Math.Max(1, (int)Math.Round(width * ppu)), Math.Max(1, (int)Math.Round(height * ppu)), TextureFormat.ARGB32, false) { name = name };
			return new Sprite { texture = tex, size = new Vector2(width, height), name = name };
		}

		// Local bounds in world units.
		internal Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(size.x, size.y, 0f)); } }
	}

	public static class SortingLayer
	{
		static readonly List<string> names = new List<string>();

		// Any name the project uses counts as a defined layer, numbered from 1 in the order first asked; 0 is where a renderer starts.
		public static int NameToID(string layerName)
		{
			int i = names.IndexOf(layerName);
			if (i < 0) { names.Add(layerName); i = names.Count - 1; }
			return i + 1;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingLayerID;
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		// World-space box; with no sprite, a point at its position.
		public Bounds bounds
		{
			get
			{
				if (sprite == null) return new Bounds(transform.position, Vector3.zero);
				Bounds b = sprite.bounds;
				Vector3 mn = b.min, mx = b.max;
				return WorldBox(new[] { new Vector3(mn.x, mn.y, 0f), new Vector3(mx.x, mn.y, 0f), new Vector3(mn.x, mx.y, 0f), new Vector3(mx.x, mx.y, 0f) });
			}
		}

		// Axis-aligned world box around local points taken through the transform.
		Bounds WorldBox(IList<Vector3> localPoints)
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
