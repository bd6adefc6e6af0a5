// Stand-in for the Unity engine (UnityEngine): the player loop that Unity itself would run — scenes from the build
// list, the script lifecycle in Unity's order (Start by the project's execution order), coroutines, Invoke, end-of-frame Destroy,
// frames of 1 / Application.targetFrameRate (a 30th when unset). The host drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the player loop the host steps, one frame per Step call, with Unity's order of calls:
	/// scene loads, Start, fixed-step coroutines, Update, coroutines, Invoke, animation,
	/// LateUpdate, rendering, OnGUI, end-of-frame coroutines, then delayed Destroy. Objects,
	/// behaviours, coroutines, pending operations and the clock are static state, and only Reset
	/// clears them. Every call into scripts goes through Call or Guard, so an exception is logged
	/// and kept in exceptions while the frame goes on.
	/// </summary>
	internal interface IEngineAnimate { void EngineAnimate(); }
	internal interface IEngineRender { void EngineRender(); }

	public static class Engine
	{
		internal class SceneData
		{
			internal string name;
			internal int buildIndex = -1;
			internal bool loaded, unloaded;
		}

		internal class Invocation
		{
			internal MonoBehaviour owner;
			internal string methodName;
			internal float at;
		}

		class SceneOp
		{
			internal AsyncOperation op;
			internal SceneData scene;
			internal bool load, async;
			internal SceneManagement.LoadSceneMode mode;
		}

		internal class BuildEntry
		{
			internal string name;
			internal Action build;
		}

		/// <summary>Seconds of one frame when the game sets no rate; Time.captureFramerate, then Application.targetFrameRate, override it.</summary>
		const float frameTime = 1f / 30f;
		/// <summary>Exceptions thrown by scripts, logged as Unity does and kept here so a run can check them.</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();

		internal static event Action FrameStarting, FrameEnded, Resetting;

		internal static readonly List<BuildEntry> buildList = new List<BuildEntry>();
		internal static readonly List<SceneData> scenes = new List<SceneData>();
		internal static SceneData activeScene, building;
		/// <summary>
		/// Unity names this scene "DontDestroyOnLoad", not "KeptAcrossScenes".
		/// </summary>
		internal static SceneData dontDestroyScene = new SceneData { name = "KeptAcrossScenes", loaded = true };
		internal static SceneData assetScene = new SceneData { name = "Assets" };
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invocations = new List<Invocation>();
		internal static bool pastEndOfFrame;

		static readonly List<GameObject> allObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<SceneOp> ops = new List<SceneOp>();
		static readonly List<AsyncOperation> nextFrameOps = new List<AsyncOperation>();
		static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

		// ---------------- Host API ----------------
		public static void RegisterScene(string name, Action build) { buildList.Add(new BuildEntry { name = name, build = build }); }

		/// <summary>The project's script execution order: of the scripts waiting for Start, a lower number starts first (0 when not set).</summary>
		public static void SetExecutionOrder(Type script, int order) { executionOrder[script] = order; }

		/// <summary>Starts the player: the first scene of the build list opens, as on a device.</summary>
		public static void LoadFirstScene() { OpenScene(buildList[0].name); }

		/// <summary>Opens one scene alone, as the editor's play button does with the open scene.</summary>
		public static void OpenScene(string name)
		{
			var sd = NewScene(name);
			if (sd != null) LoadNow(sd, SceneManagement.LoadSceneMode.Single);
		}

		/// <summary>Makes a prefab: an object outside every scene whose scripts never run; Instantiate makes live copies.</summary>
		public static GameObject Prefab(string name, params Type[] components)
		{
			var go = new GameObject(name, components.Where(t => t == typeof(RectTransform)).ToArray());
			MoveToScene(go, assetScene);
			foreach (Type t in components) if (t != typeof(RectTransform)) go.AddComponent(t);
			return go;
		}

		public static void Step()
		{
			// A frame lasts a fixed time here. Unity measures real time unless captureFramerate is
			// set, so with a rate of 60, deltaTime is exactly 1/60 on every frame.
			float dt = Time.captureFramerate > 0 ? 1f / Time.captureFramerate : Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : frameTime;
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.unscaledTime += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			pastEndOfFrame = false;

			FrameStarting?.Invoke();
			ProcessSceneOps();
			RunStarts();
			// WaitForFixedUpdate coroutines resume exactly once per frame here, and no FixedUpdate
			// message is sent. Unity runs the fixed step zero or more times per frame, by
			// Time.fixedDeltaTime.
			RunCoroutines(Coroutine.Wait.FixedUpdate);
			CallAll("Update");
			RunCoroutines(Coroutine.Wait.Frame);
			RunInvocations();
			foreach (var c in ActiveComponents<IEngineAnimate>()) Guard(c.EngineAnimate);
			CallAll("LateUpdate");
			foreach (var c in ActiveComponents<IEngineRender>()) Guard(c.EngineRender);
			CallAll("OnGUI");
			pastEndOfFrame = true;
			RunCoroutines(Coroutine.Wait.EndOfFrame);
			ProcessDestroys();
			coroutines.RemoveAll(c => c.done);
			behaviours.RemoveAll(b => b.destroyed);
			allObjects.RemoveAll(g => g.destroyed);
			FrameEnded?.Invoke();
		}

		/// <summary>Runs frames until this many seconds of unscaled time have passed.</summary>
		public static void Run(float seconds)
		{
			float end = Time.unscaledTime + seconds - 0.0001f;
			while (Time.unscaledTime < end) Step();
		}

		/// <summary>Drops every object, scene and clock, so the next run starts as a new process would.</summary>
		public static void Reset()
		{
			foreach (GameObject go in allObjects) MarkDestroyed(go);
			allObjects.Clear(); behaviours.Clear(); pendingStart.Clear(); coroutines.Clear(); invocations.Clear();
			pendingDestroy.Clear(); ops.Clear(); nextFrameOps.Clear(); scenes.Clear(); buildList.Clear(); executionOrder.Clear(); exceptions.Clear();
			activeScene = building = null;
			dontDestroyScene = new SceneData { name = "KeptAcrossScenes", loaded = true };
			assetScene = new SceneData { name = "Assets" };
			Time.frameCount = 0;
			Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = 0;
			Time.timeScale = 1;
			Time.captureFramerate = 0;
			Resetting?.Invoke();
		}

		// ---------------- Objects ----------------
		internal static void Register(GameObject go) { allObjects.Add(go); }

		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			return allObjects.ToArray().Where(g => !g.destroyed && g.sceneData != null && g.sceneData.loaded);
		}

		/// <summary>Live components of a type in loaded scenes, inactive ones included.</summary>
		internal static IEnumerable<T> AllObjects<T>()
		{
			return LiveGameObjects().SelectMany(g => g.components.Where(c => !c.destroyed).OfType<T>());
		}

		static IEnumerable<T> ActiveComponents<T>()
		{
			return LiveGameObjects().Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.Where(c => !c.destroyed && (!(c is Behaviour b) || b.enabled)).OfType<T>()).ToArray();
		}

		internal static SceneData SceneForNewObject()
		{
			if (building != null) return building;
			if (activeScene == null)
			{
				activeScene = new SceneData { name = "Untitled", loaded = true };
				scenes.Add(activeScene);
			}
			return activeScene;
		}

		internal static void MoveToScene(GameObject go, SceneData sd)
		{
			go.sceneData = sd;
			foreach (Transform child in go.transform.children) MoveToScene(child.gameObject, sd);
		}

		static bool IsLive(GameObject go) { return go.sceneData != null && go.sceneData.loaded && !go.destroyed; }

		internal static object Construct(Type type)
		{
			object o;
			try { o = Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { ReportException(e.InnerException); throw e.InnerException; }
			if (o is Component || o is ScriptableObject) Cloner.FillDefaults(o);
			return o;
		}

		// ---------------- Lifecycle ----------------
		internal static void OnComponentAdded(Component c)
		{
			if (c is MonoBehaviour && IsLive(c.gameObject) && c.gameObject.activeInHierarchy) Activate(c.gameObject);
		}

		internal static void OnActiveChanged(GameObject go, bool wasActive)
		{
			if (!IsLive(go)) return;
			bool now = go.activeInHierarchy;
			if (now && !wasActive) Activate(go);
			else if (!now && wasActive) Deactivate(go);
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !IsLive(b.gameObject) || !b.gameObject.activeInHierarchy || !mb.awoken) return;
			if (b.enabled) Enable(mb);
			else Disable(mb);
		}

		/// <summary>Awake then OnEnable, object by object, for what has just become active.</summary>
		static void Activate(GameObject root)
		{
			foreach (GameObject go in root.SelfAndDescendants(false).ToArray())
			{
				foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
				{
					if (mb.destroyed || !go.activeInHierarchy) continue;
					if (!mb.awoken)
					{
						mb.awoken = true;
						behaviours.Add(mb);
						pendingStart.Add(mb);
						CallMessage(mb, "Awake");
					}
					if (mb.enabled && !mb.destroyed && go.activeInHierarchy) Enable(mb);
				}
			}
		}

		static void Deactivate(GameObject root)
		{
			foreach (GameObject go in root.SelfAndDescendants(true).ToArray())
			{
				if (go.activeInHierarchy) continue;
				foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
				{
					Disable(mb);
					foreach (var co in mb.coroutines.ToArray()) co.Stop();
				}
			}
		}

		static void Enable(MonoBehaviour mb)
		{
			if (mb.onEnableCalled) return;
			mb.onEnableCalled = true;
			CallMessage(mb, "OnEnable");
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.onEnableCalled) return;
			mb.onEnableCalled = false;
			CallMessage(mb, "OnDisable");
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				// The execution order sorts only Start calls here. Unity applies it to Awake,
				// OnEnable, Update and the other messages as well.
				foreach (var mb in pendingStart.OrderBy(m => executionOrder.TryGetValue(m.GetType(), out int order) ? order : 0).ToArray())
				{
					if (mb.destroyed) { pendingStart.Remove(mb); continue; }
					if (!mb.isActiveAndEnabled) continue;
					pendingStart.Remove(mb);
					mb.started = true;
					any = true;
					CallMessage(mb, "Start");
				}
			}
		}

		static void CallAll(string message)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled && IsLive(mb.gameObject)) CallMessage(mb, message);
		}

		// ---------------- Coroutines and Invoke ----------------
		static void RunCoroutines(Coroutine.Wait phase)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.Stop(); continue; }
				if (co.Ready(phase)) co.Advance();
			}
		}

		static void RunInvocations()
		{
			foreach (var inv in invocations.ToArray())
			{
				if (inv.owner.destroyed) { invocations.Remove(inv); continue; }
				if (Time.time < inv.at) continue;
				invocations.Remove(inv);
				if (!CallMessage(inv.owner, inv.methodName))
					Debug.LogError("Invoke: " + inv.owner.GetType().Name + " has no method " + inv.methodName);
			}
		}

		internal static AsyncOperation CompleteNextFrame(AsyncOperation op)
		{
			nextFrameOps.Add(op);
			return op;
		}

		// ---------------- Messages ----------------
		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			var key = (type, name, parameterCount);
			if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount);
			methodCache[key] = found;
			return found;
		}

		internal static bool CallMessage(Object target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 0);
			if (m == null) return false;
			Call(target, m, null);
			return true;
		}

		/// <summary>Calls a script method as the engine does: an exception is logged and the frame goes on;
		/// a method that returns IEnumerator runs as a coroutine.</summary>
		internal static object Call(Object target, MethodInfo m, object[] args)
		{
			object result = null;
			try { result = m.Invoke(target, args); }
			catch (TargetInvocationException e) { ReportException(e.InnerException); }
			catch (ArgumentException e) { ReportException(e); }
			if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
			return result;
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { ReportException(e); }
		}

		internal static void ReportException(Exception e)
		{
			exceptions.Add(e);
			Debug.LogException(e);
		}

		// ---------------- Destroy ----------------
		internal static void ScheduleDestroy(Object obj, float delay) { pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

		static void ProcessDestroys()
		{
			foreach (var p in pendingDestroy.ToArray())
			{
				if (p.Value > Time.time) continue;
				pendingDestroy.Remove(p);
				if (p.Key) DestroyNow(p.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				bool live = IsLive(go);
				if (live && go.activeInHierarchy)
				{
					go.active = false;
					Deactivate(go);
				}
				if (live)
					foreach (GameObject g in go.SelfAndDescendants(true).ToArray())
						foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
							if (mb.awoken && !mb.destroyed) CallMessage(mb, "OnDestroy");
				go.transform.parentTransform?.children.Remove(go.transform);
				go.transform.parentTransform = null;
				MarkDestroyed(go);
				return;
			}
			if (obj is Component c)
			{
				if (c is MonoBehaviour mb && IsLive(c.gameObject))
				{
					Disable(mb);
					if (mb.awoken) CallMessage(mb, "OnDestroy");
				}
				MarkDestroyed(c);
				c.gameObject.components.Remove(c);
				return;
			}
			obj.destroyed = true;
		}

		static void MarkDestroyed(Object obj)
		{
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
				foreach (Component c in go.components) MarkDestroyed(c);
			}
			if (obj is MonoBehaviour mb)
				foreach (var co in mb.coroutines.ToArray()) co.Stop();
			obj.destroyed = true;
		}

		// ---------------- Scenes ----------------
		static SceneData NewScene(string name)
		{
			int index = buildList.FindIndex(b => b.name == name);
			if (index < 0)
			{
				Debug.LogError("No scene '" + name + "' in the build list");
				return null;
			}
			var sd = new SceneData { name = name, buildIndex = index };
			scenes.Add(sd);
			return sd;
		}

		internal static AsyncOperation RequestLoad(string name, SceneManagement.LoadSceneMode mode, bool async)
		{
			var sd = NewScene(name);
			if (sd == null) return null;
			var op = new AsyncOperation();
			ops.Add(new SceneOp { op = op, scene = sd, load = true, async = async, mode = mode });
			return op;
		}

		internal static AsyncOperation RequestUnload(SceneData sd)
		{
			if (sd == null || !scenes.Contains(sd))
			{
				Debug.LogError("Unload: no such scene is loaded");
				return null;
			}
			var op = new AsyncOperation();
			ops.Add(new SceneOp { op = op, scene = sd });
			return op;
		}

		/// <summary>A load shows progress over a few frames, holds at 0.9 while activation is not allowed, then builds the scene;
		/// an unload happens on the frame after it was asked for.</summary>
		static void ProcessSceneOps()
		{
			foreach (var op in nextFrameOps.ToArray()) { nextFrameOps.Remove(op); op.Complete(); }
			foreach (var so in ops.ToArray())
			{
				if (!so.load)
				{
					ops.Remove(so);
					UnloadNow(so.scene);
					so.op.Complete();
					continue;
				}
				if (so.async && so.op.progress < 0.9f)
				{
					// Progress grows by a fixed 0.25 per frame (0.25, 0.5, 0.75, 0.9), so a load
					// finishes on the fifth processed frame when activation is allowed. In Unity
					// it follows the real loading work.
					so.op.progress = Math.Min(0.9f, so.op.progress + 0.25f);
					continue;
				}
				if (!so.op.allowSceneActivation) continue;
				ops.Remove(so);
				LoadNow(so.scene, so.mode);
				so.op.Complete();
			}
		}

		static void LoadNow(SceneData sd, SceneManagement.LoadSceneMode mode)
		{
			if (mode == SceneManagement.LoadSceneMode.Single)
				foreach (SceneData other in scenes.ToArray())
					if (other != sd && other.loaded) UnloadNow(other);
			building = sd;
			try { buildList[sd.buildIndex].build(); }
			catch (Exception e) { ReportException(e); }
			finally { building = null; }
			sd.loaded = true;
			if (activeScene == null || !activeScene.loaded || mode == SceneManagement.LoadSceneMode.Single) activeScene = sd;
			foreach (GameObject root in allObjects.ToArray())
				if (root.sceneData == sd && root.transform.parent == null && !root.destroyed && root.activeInHierarchy) Activate(root);
		}

		static void UnloadNow(SceneData sd)
		{
			foreach (GameObject root in allObjects.ToArray())
				if (root.sceneData == sd && root.transform.parent == null && !root.destroyed) DestroyNow(root);
			sd.loaded = false;
			sd.unloaded = true;
			scenes.Remove(sd);
			if (activeScene == sd) activeScene = scenes.FirstOrDefault(s => s.loaded);
		}
	}
}
