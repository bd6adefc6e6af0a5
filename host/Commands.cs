// The typed commands: they drive the game as a player and as the engine would, and print its state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using com.lantavik.tools;
using com.lantavik.ui;

namespace ExampleHost
{
	public static class Commands
	{
		public const string Help =
@"commands (PATH = Root/Child/… from a scene root, or a bare object name):
  wait SECONDS            run the game for that long (unscaled time)
  frames N                run N frames
  key NAME                press and release a key (escape, left shift)
  click PATH              tap the Button on PATH
  call PATH Component.Method [ARG…]  call what a button's inspector event would (ARG: text, number, bool or PATH)
  get PATH Component.member          print a field or property
  set PATH Component.member VALUE    set it, as in the inspector
  draw x,y x,y …          drag the mouse through world points, a frame each (down at the first, released at the last, which adds no point)
  swipe|touch x,y x,y …   a touch through screen points (began, moved…, ended), a frame each
  trigger A B enter|exit  raise OnTriggerEnter2D/Exit2D between the colliders of A and B
  collide A B             raise OnCollisionEnter2D between A and B
  gui LABEL / type LABEL TEXT   press an OnGUI button / type into the field after LABEL
  scene NAME              open a scene as the editor would (play with it open)
  start                   restart the app (same PlayerPrefs file)
  state                   loaded scenes (active), loader, open modals, PlayerPrefs
  prefs [KEY] / tree [PATH] / anim PATH   one pref in full / objects and components / an animator's state
  # …                     comment (also after a command)";

		static StringBuilder printed;

		/// <summary>Runs one command line; prints and returns its output. A wrong command or path throws ArgumentException.</summary>
		public static string Run(string line)
		{
			printed = new StringBuilder();
			int comment = (line ?? "").IndexOf(" #");
			var a = Split(comment >= 0 ? line.Substring(0, comment) : line);
			if (a.Count == 0 || a[0].StartsWith("#")) return "";
			switch (a[0].ToLowerInvariant())
			{
				case "wait": Wait(Num(Arg(a, 1))); break;
				case "frames": for (int i = (int)Num(Arg(a, 1)); i > 0; i--) Step(); break;
				case "key": Input.PressKey(Input.KeyFromName(string.Join(" ", a.Skip(1)))); Step(); Step(); break;
				case "click":
					{
						var button = Find(Arg(a, 1)).GetComponent<Button>() ?? throw new ArgumentException("no Button on " + a[1]);
						if (!button.Press()) Print("not pressed: " + a[1] + " is inactive or not interactable");
						break;
					}
				case "call": Call(Find(Arg(a, 1)), Arg(a, 2), a.Skip(3).ToList()); break;
				case "get": Get(Find(Arg(a, 1)), Arg(a, 2), null); break;
				case "set": Get(Find(Arg(a, 1)), Arg(a, 2), string.Join(" ", a.Skip(3))); break;
				case "draw": Draw(a.Skip(1).Select(Point).ToList()); break;
				case "swipe": case "touch": Touches(a.Skip(1).Select(Point).ToList()); break;
				case "trigger":
					{
						bool enter = Arg(a, 3).ToLowerInvariant() != "exit";
						if (!Physics2D.SimulateTrigger(Collider(Arg(a, 1)), Collider(Arg(a, 2)), enter)) Print("not raised: out of physics or layers ignore each other");
						break;
					}
				case "collide":
					if (!Physics2D.SimulateCollision(Collider(Arg(a, 1)), Collider(Arg(a, 2)))) Print("not raised: out of physics or layers ignore each other");
					break;
				case "gui":
					if (!GUILayout.Click(string.Join(" ", a.Skip(1)))) Print("no button '" + string.Join(" ", a.Skip(1)) + "' was shown");
					Step();
					break;
				case "type": GUILayout.Type(Arg(a, 1), string.Join(" ", a.Skip(2))); Step(); break;
				case "scene": Host.OpenInEditor(Arg(a, 1)); break;
				case "start": Host.Start(); break;
				case "state": State(); break;
				case "prefs": Prefs(a.Count > 1 ? a[1] : null); break;
				case "anim": Anim(Find(Arg(a, 1))); break;
				case "tree": Tree(a.Count > 1 ? Find(a[1]).transform : null); break;
				case "help": Print(Help); break;
				default: throw new ArgumentException("unknown command '" + a[0] + "' (try help)");
			}
			return printed.ToString();
		}

		static string shownPercent;

		/// <summary>One frame; while the loader loads a scene, its percent text is printed as it changes.</summary>
		public static void Step()
		{
			Engine.Step();
			var loader = LoaderManager.lastInstance;
			if (loader == null || loader.percentText == null) return;
			bool loading = loader.nextSceneName.Length > 0;
			if ((loading || shownPercent != null) && loader.percentText.text != shownPercent)
				Print("[loader] " + (loading ? loader.nextSceneName : loader.currentSceneName) + " " + loader.percentText.text);
			shownPercent = loading ? loader.percentText.text : null;
		}

		public static void Wait(float seconds)
		{
			float end = Time.unscaledTime + seconds - 0.0001f;
			while (Time.unscaledTime < end) Step();
		}

		static void Print(string s)
		{
			printed?.AppendLine(s);
			Console.Out.WriteLine(s);
		}

		// ---------------- arguments ----------------
		static List<string> Split(string line)
		{
			var parts = new List<string>();
			var cur = new StringBuilder();
			bool quoted = false, any = false;
			foreach (char ch in (line ?? "").Trim())
			{
				if (ch == '"') { quoted = !quoted; any = true; }
				else if (char.IsWhiteSpace(ch) && !quoted) { if (any) parts.Add(cur.ToString()); cur.Clear(); any = false; }
				else { cur.Append(ch); any = true; }
			}
			if (any) parts.Add(cur.ToString());
			return parts;
		}

		static string Arg(List<string> a, int i) { return i < a.Count ? a[i] : throw new ArgumentException("'" + a[0] + "' needs more arguments (try help)"); }

		static float Num(string s)
		{
			return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : throw new ArgumentException("not a number: " + s);
		}

		static Vector2 Point(string s)
		{
			var xy = s.Split(',');
			if (xy.Length != 2) throw new ArgumentException("not a point x,y: " + s);
			return new Vector2(Num(xy[0]), Num(xy[1]));
		}

		// ---------------- objects ----------------
		/// <summary>Root objects of every loaded scene, then those kept with DontDestroyOnLoad.</summary>
		public static List<GameObject> Roots()
		{
			var roots = new List<GameObject>();
			for (int i = 0; i < SceneManager.sceneCount; i++)
				if (SceneManager.GetSceneAt(i).isLoaded) roots.AddRange(SceneManager.GetSceneAt(i).GetRootGameObjects());
			foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
				if (t.parent == null && !roots.Contains(t.gameObject)) roots.Add(t.gameObject);
			return roots;
		}

		static IEnumerable<Transform> All(Transform t)
		{
			yield return t;
			foreach (Transform c in t) foreach (var d in All(c)) yield return d;
		}

		/// <summary>"Root/Child/…" from a scene root, or a bare name anywhere (active objects first).</summary>
		public static GameObject Find(string path)
		{
			var parts = path.Split('/');
			var roots = Roots();
			if (parts.Length > 1)
			{
				foreach (var root in roots.Where(r => r.name == parts[0]))
				{
					Transform t = root.transform;
					for (int i = 1; i < parts.Length && t != null; i++) t = t.Cast<Transform>().FirstOrDefault(c => c.name == parts[i]);
					if (t != null) return t.gameObject;
				}
			}
			else
			{
				var all = roots.SelectMany(r => All(r.transform)).Where(t => t.name == path).ToList();
				var found = all.FirstOrDefault(t => t.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
				if (found != null) return found.gameObject;
			}
			throw new ArgumentException("no object '" + path + "'");
		}

		static Collider2D Collider(string path)
		{
			return Find(path).GetComponent<Collider2D>() ?? throw new ArgumentException("no Collider2D on " + path);
		}

		static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

		// ---------------- call ----------------
		static Component FindComponent(GameObject go, string target, out string member)
		{
			int dot = target.LastIndexOf('.');
			if (dot <= 0) throw new ArgumentException("needs Component.Member, not '" + target + "'");
			string type = target.Substring(0, dot);
			member = target.Substring(dot + 1);
			return go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type)
				?? throw new ArgumentException("no " + type + " on " + go.name);
		}

		/// <summary>Calls the method whose parameters fit the arguments (trailing optional ones take their defaults);
		/// a single string parameter takes all the words. Prints what it returns.</summary>
		static void Call(GameObject go, string target, List<string> args)
		{
			var component = FindComponent(go, target, out string method);
			var methods = new List<MethodInfo>();
			for (Type t = component.GetType(); t != null; t = t.BaseType)
				methods.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == method));
			bool Fits(MethodInfo x, int n) { var ps = x.GetParameters(); return n <= ps.Length && ps.Skip(n).All(p => p.IsOptional); }
			MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == args.Count) ?? methods.FirstOrDefault(x => Fits(x, args.Count));
			if (m == null && args.Count > 1 && (m = methods.FirstOrDefault(x => Fits(x, 1) && x.GetParameters()[0].ParameterType == typeof(string))) != null)
				args = new List<string> { string.Join(" ", args) };
			if (m == null) throw new ArgumentException("no method " + method + " taking " + args.Count + " argument(s) on " + component.GetType().Name);
			var ps = m.GetParameters();
			object[] values = ps.Select((p, i) => i < args.Count ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
			try
			{
				object result = m.Invoke(component, values);
				if (m.ReturnType != typeof(void)) Print("= " + Show(result));
			}
			catch (TargetInvocationException e)
			{
				Engine.exceptions.Add(e.InnerException);
				Debug.LogException(e.InnerException);
			}
		}

		/// <summary>Prints a field or property of a component, after setting it to value (as in the inspector) when one is given.</summary>
		static void Get(GameObject go, string target, string value)
		{
			var component = FindComponent(go, target, out string name);
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = component.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(name, flags);
				var p = t.GetProperty(name, flags);
				if (f == null && p == null) continue;
				if (value != null && f != null) f.SetValue(component, Convert(value, f.FieldType));
				else if (value != null) p.SetValue(component, Convert(value, p.PropertyType));
				Print(target + " = " + Show(f != null ? f.GetValue(component) : p.GetValue(component)));
				return;
			}
			throw new ArgumentException("no field or property " + name + " on " + component.GetType().Name);
		}

		static string Show(object value)
		{
			if (value is System.Collections.IEnumerable list && !(value is string))
				return "[" + string.Join(", ", list.Cast<object>().Select(Show)) + "]";
			return value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : value?.ToString() ?? "null";
		}

		static object Convert(string s, Type type)
		{
			if (type == typeof(string)) return s;
			if (type == typeof(bool)) return s == "1" || s.ToLowerInvariant() == "true";
			if (type.IsEnum) return Enum.Parse(type, s, true);
			if (type == typeof(GameObject)) return Find(s);
			if (typeof(Component).IsAssignableFrom(type)) return Find(s).GetComponent(type) ?? throw new ArgumentException("no " + type.Name + " on " + s);
			return System.Convert.ChangeType(Num(s), type, CultureInfo.InvariantCulture);
		}

		// ---------------- pointer ----------------
		static void Draw(List<Vector2> points)
		{
			var camera = Camera.main ?? throw new ArgumentException("no main camera");
			if (points.Count == 1) points.Add(points[0]);
			for (int i = 0; i < points.Count; i++)
			{
				Input.SetMouse(camera.WorldToScreenPoint(points[i]), i < points.Count - 1);
				Step();
			}
		}

		static void Touches(List<Vector2> points)
		{
			if (points.Count == 1) points.Add(points[0]);
			for (int i = 0; i < points.Count; i++)
			{
				var phase = i == 0 ? TouchPhase.Began : i == points.Count - 1 ? TouchPhase.Ended : TouchPhase.Moved;
				Input.SetTouches(new Touch(points[i], phase));
				Step();
			}
		}

		// ---------------- state ----------------
		static void State()
		{
			var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt).Where(s => s.isLoaded)
				.Select(s => s.name + (s == SceneManager.GetActiveScene() ? " (active)" : ""));
			Print("scenes: " + string.Join(", ", scenes));
			Print(string.Format(CultureInfo.InvariantCulture, "time: {0:0.00} s, frame {1}, timeScale {2}", Time.unscaledTime, Time.frameCount, Time.timeScale));
			var loader = LoaderManager.lastInstance;
			if (loader != null)
				Print("loader: " + (loader.isDisplayed ? "shown" : "hidden") + ", current '" + loader.currentSceneName + "', next '" + loader.nextSceneName
					+ "', previous '" + loader.previousSceneName + "', percent " + (loader.percentText != null ? loader.percentText.text : "-"));
			var modals = Roots().SelectMany(r => r.GetComponentsInChildren<GenericModal>(true)).Where(m => m.isOpen)
				.Select(m => m.name + (m.isTransitioning ? " (opening/closing)" : ""));
			Print("open modals: " + (modals.Any() ? string.Join(", ", modals) : "none"));
			Prefs(null);
			if (Engine.exceptions.Count > 0) Print("exceptions: " + Engine.exceptions.Count + " (last: " + Engine.exceptions.Last().GetType().Name + ": " + Engine.exceptions.Last().Message + ")");
		}

		/// <summary>Every PlayerPrefs key from the prefs file (long values cut), or one key in full.</summary>
		static void Prefs(string key)
		{
			var values = new SortedDictionary<string, string>(StringComparer.Ordinal);
			string file = PlayerPrefs.FilePath;
			if (File.Exists(file))
			{
				using var doc = JsonDocument.Parse(File.ReadAllText(file));
				foreach (var group in doc.RootElement.EnumerateObject())
					foreach (var p in group.Value.EnumerateObject())
						values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
			}
			if (key != null)
			{
				Print(key + " = " + (values.TryGetValue(key, out string v) ? v : "(not set)"));
				return;
			}
			Print("prefs (" + file + "): " + string.Join(" ", values.Select(p => p.Key + "=" + (p.Value.Length > 40 ? p.Value.Substring(0, 37) + "..." : p.Value))));
		}

		static void Anim(GameObject go)
		{
			var animator = go.GetComponent<Animator>() ?? throw new ArgumentException("no Animator on " + go.name);
			var c = animator.runtimeAnimatorController;
			var values = c == null ? Enumerable.Empty<string>() : c.parameters.Select(p => p.name + "=" + (p.type == RuntimeAnimatorController.ParamType.Float
				? animator.GetFloat(p.name).ToString(CultureInfo.InvariantCulture) : p.type == RuntimeAnimatorController.ParamType.Int ? animator.GetInteger(p.name).ToString() : animator.GetBool(p.name).ToString().ToLowerInvariant()));
			Print(PathOf(go.transform) + ": state " + (animator.GetCurrentStateName() ?? "-") + (values.Any() ? ", " + string.Join(" ", values) : ""));
		}

		static void Tree(Transform under)
		{
			foreach (var root in under != null ? new[] { under } : Roots().Select(r => r.transform).ToArray())
				foreach (var t in All(root))
				{
					string comps = string.Join(",", t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name));
					Print(PathOf(t) + (t.gameObject.activeInHierarchy ? "" : " (inactive)") + (comps.Length > 0 ? " [" + comps + "]" : "")
						+ (under == null && t.parent == null ? "  <" + t.gameObject.scene.name + ">" : ""));
				}
		}
	}
}
