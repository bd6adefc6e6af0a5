// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI — GUILayout, GUI, GUIStyle, GUIContent, GUILayoutOption,
// GUISkin. Nothing is drawn: each OnGUI pass records what it shows, and buttons/text fields answer the host by label.
// Host API: GUILayout.Click(label), GUILayout.Type(label, text), GUILayout.Drawn (the last pass: labels as they are,
// buttons as "[text]", text fields as "<text>", images as "(image name)").
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal readonly string kind;
		internal readonly object value;
		internal GUILayoutOption(string kind, object value) { this.kind = kind; this.value = value; }
	}

	public class GUIContent
	{
		public static readonly GUIContent none = new GUIContent("");
		public string text = "";
		public Texture image;
		public string tooltip = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text ?? ""; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text ?? ""; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text ?? ""; this.tooltip = tooltip ?? ""; }
	}

	public class GUIStyle
	{
		public string name = "";
		public int fontSize;
		public bool wordWrap;
		public bool richText = true;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { if (other != null) { name = other.name; fontSize = other.fontSize; wordWrap = other.wordWrap; richText = other.richText; } }
	}

	public sealed class GUISkin
	{
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle textField = new GUIStyle { name = "textfield" };
		public GUIStyle textArea = new GUIStyle { name = "textarea" };
		public GUIStyle box = new GUIStyle { name = "box" };
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static bool enabled = true;
		public static bool changed;
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;

		public static void Label(Rect position, string text) { GUILayout.Label(text); }
		public static void Box(Rect position, string text) { GUILayout.Box(text); }
		public static bool Button(Rect position, string text) { return GUILayout.Button(text); }
		public static string TextField(Rect position, string text) { return GUILayout.TextField(text); }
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
		public static void Label(string text, params GUILayoutOption[] options) { current.Add(text ?? ""); lastLabel = text ?? ""; }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(text, options); }
		public static void Label(Texture image, params GUILayoutOption[] options) { current.Add("(" + (image != null ? image.name : "") + ")"); }
		public static void Label(GUIContent content, params GUILayoutOption[] options)
		{
			if (content.image != null) Label(content.image, options);
			if (content.text.Length > 0 || content.image == null) Label(content.text, options);
		}
		public static void Box(string text, params GUILayoutOption[] options) { Label(text, options); }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { Label(text, options); }

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			current.Add("[" + text + "]");
			int i = clicks.IndexOf(Key(text));
			if (i < 0 || !GUI.enabled) return false;
			clicks.RemoveAt(i);
			return true;
		}
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(text, options); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return Button(content.text, options); }

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			string key = Key(lastLabel);
			if (GUI.enabled && typed.TryGetValue(key, out string t)) { typed.Remove(key); text = t; GUI.changed = true; }
			current.Add("<" + text + ">");
			return text;
		}
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return TextField(text, options); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
		{
			string s = TextField(text, options);
			return s != null && s.Length > maxLength ? s.Substring(0, maxLength) : s;
		}

		// ---- Layout (no geometry is kept) ----
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }

		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption("MinWidth", minWidth); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption("MaxWidth", maxWidth); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption("MinHeight", minHeight); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption("MaxHeight", maxHeight); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("ExpandHeight", expand); }
	}
}
