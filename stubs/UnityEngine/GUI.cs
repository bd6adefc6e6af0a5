// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI — GUILayout, GUILayoutOption. Nothing is drawn:
// each OnGUI pass records what it shows, and buttons/text fields answer the host by label.
// Host API: GUILayout.Click(label), GUILayout.Type(label, text), GUILayout.Drawn (the last pass: labels as they are,
// buttons as "[text]", text fields as "<text>", images as "(image name)").
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUILayout
	{
		static List<string> current = new List<string>(), last = new List<string>();
		static readonly List<string> clicks = new List<string>();
		static readonly Dictionary<string, string> typed = new Dictionary<string, string>();
		static string lastLabel = "";

		static GUILayout()
		{
			Engine.FrameEnded += EndPass;
			Engine.Resetting += () => { current.Clear(); last.Clear(); clicks.Clear(); typed.Clear(); lastLabel = ""; };
		}

		// ---- Host ----
		public static IReadOnlyList<string> Drawn { get { return last; } }

		// Queues a click for the next OnGUI pass on the button with this label (trimmed, any case). Returns whether such a
		// button was shown in the last pass.
		public static bool Click(string label)
		{
			clicks.Add(Key(label));
			return last.Exists(d => d.StartsWith("[") && Key(d.Substring(1, d.Length - 2)) == Key(label));
		}

		// Types text, in the next OnGUI pass, into the text field that follows the label with this text.
		public static void Type(string label, string text) { typed[Key(label)] = text ?? ""; }

		static string Key(string s) { return (s ?? "").Trim().TrimEnd(':').Trim().ToLowerInvariant(); }

		// The engine ends a pass with each frame: what was drawn becomes Drawn, input not taken by then is dropped.
		static void EndPass()
		{
			List<string> t = last; last = current; current = t; current.Clear();
			clicks.Clear(); typed.Clear(); lastLabel = "";
		}

		// ---- Controls ----
		public static void Label(string text) { current.Add(text ?? ""); lastLabel = text ?? ""; }
		public static void Label(Texture image, params GUILayoutOption[] options) { current.Add("(" + (image != null ? image.name : "") + ")"); }

		public static bool Button(string text)
		{
			current.Add("[" + text + "]");
			int i = clicks.IndexOf(Key(text));
			if (i < 0) return false;
			clicks.RemoveAt(i);
			return true;
		}

		public static string TextField(string text)
		{
			string key = Key(lastLabel);
			if (typed.TryGetValue(key, out string t)) { typed.Remove(key); text = t; }
			current.Add("<" + text + ">");
			return text;
		}

		// ---- Layout (no geometry is kept) ----
		public static void Space(float pixels) { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }

		public static GUILayoutOption MaxWidth(float pixels) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxHeight(float pixels) { return new GUILayoutOption(); }
	}
}
