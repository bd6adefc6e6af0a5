// Stand-in for the Unity engine (UnityEngine): Animator, AnimationClip, AnimationEvent, AnimatorStateInfo, AnimatorClipInfo,
// AnimatorUpdateMode, and RuntimeAnimatorController — here a small state-machine description the host builds in code
// (states with a clip length, loop flag and events; transitions on parameters or at clip end; any-state transitions; layers).
// No poses are animated: state, time, parameters and animation events are real. Only what src/, the host and AnimatorTools call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal, UnscaledTime }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter = "";
		public int intParameter;
	}

	public class AnimationClip : Object
	{
		readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
		public AnimationClip(string name, float length, bool loop) { this.name = name; this.length = length; isLooping = loop; }
		public float length { get; private set; }
		public bool isLooping { get; private set; }
		public void AddEvent(AnimationEvent e) { eventList.Insert(eventList.FindLastIndex(x => x.time <= e.time) + 1, e); }
		internal List<AnimationEvent> EventList { get { return eventList; } }
	}

	/// The host's description of an animator controller; shared by reference between Instantiate clones.
	/// Build: new RuntimeAnimatorController("x").State("a", 0.5f).Event(0.5f, "Fn", "arg").To("b").When("p", true).State("b", 1f, loop: true)...
	/// Fluent calls apply to the last added layer / state / transition. The first state of a layer is its default.
	public class RuntimeAnimatorController : Object
	{
		public enum ParamType { Float, Int, Bool, Trigger }
		public enum ConditionMode { If, IfNot }
		public class ParameterDef { public string name; public ParamType type; public float defaultValue; }
		public class ConditionDef { public string parameter; public ConditionMode mode; }
		public class TransitionDef { public string to; public bool hasExitTime; public List<ConditionDef> conditions = new List<ConditionDef>(); }
		public class StateDef { public string name; public AnimationClip clip; public List<TransitionDef> transitions = new List<TransitionDef>(); }
		public class LayerDef { public string defaultState; public List<StateDef> states = new List<StateDef>(); public List<TransitionDef> anyState = new List<TransitionDef>(); }

		public List<LayerDef> layers = new List<LayerDef>();
		public List<ParameterDef> parameters = new List<ParameterDef>();
		TransitionDef lastTransition;

		public RuntimeAnimatorController(string name) { this.name = name; layers.Add(new LayerDef()); }

		public ParameterDef FindParameter(string name) { return parameters.Find(p => p.name == name); }

		LayerDef CurLayer { get { return layers[layers.Count - 1]; } }
		StateDef CurState
		{
			get
			{
				var l = CurLayer;
				if (l.states.Count == 0) throw new InvalidOperationException("RuntimeAnimatorController '" + name + "': add a State first");
				return l.states[l.states.Count - 1];
			}
		}

		// ---- layers, states, events ----
		public RuntimeAnimatorController Layer(string layerName) { layers.Add(new LayerDef()); lastTransition = null; return this; }
		public RuntimeAnimatorController State(string stateName, float length, bool loop = false)
		{
			CurLayer.states.Add(new StateDef { name = stateName, clip = new AnimationClip(stateName, length, loop) });
			if (CurLayer.defaultState == null) CurLayer.defaultState = stateName;
			lastTransition = null;
			return this;
		}
		public RuntimeAnimatorController Event(float time, string functionName) { return AddEvent(new AnimationEvent { time = time, functionName = functionName }); }
		public RuntimeAnimatorController Event(float time, string functionName, string parameter) { return AddEvent(new AnimationEvent { time = time, functionName = functionName, stringParameter = parameter }); }
		RuntimeAnimatorController AddEvent(AnimationEvent e) { CurState.clip.AddEvent(e); return this; }

		// ---- transitions (conditions below apply to the last one) ----
		/// From the last state to `state` as soon as the conditions hold (a transition needs at least one condition).
		public RuntimeAnimatorController To(string state) { return AddTransition(CurState.transitions, new TransitionDef { to = state }); }
		/// From the last state to `state` when its clip reaches its end and the conditions (if any) hold.
		public RuntimeAnimatorController OnEnd(string state) { return AddTransition(CurState.transitions, new TransitionDef { to = state, hasExitTime = true }); }
		/// From any state of the layer to `state` when the conditions hold (to itself only when a trigger is among them).
		public RuntimeAnimatorController Any(string state) { return AddTransition(CurLayer.anyState, new TransitionDef { to = state }); }
		RuntimeAnimatorController AddTransition(List<TransitionDef> list, TransitionDef t) { list.Add(t); lastTransition = t; return this; }

		public RuntimeAnimatorController When(string parameter, bool value) { return AddCondition(parameter, ParamType.Bool, value ? ConditionMode.If : ConditionMode.IfNot); }
		/// The trigger is consumed when the transition is taken.
		public RuntimeAnimatorController WhenTrigger(string parameter) { return AddCondition(parameter, ParamType.Trigger, ConditionMode.If); }
		RuntimeAnimatorController AddCondition(string parameter, ParamType type, ConditionMode mode)
		{
			if (lastTransition == null) throw new InvalidOperationException("RuntimeAnimatorController '" + name + "': add a transition (To/OnEnd/Any) before a condition");
			lastTransition.conditions.Add(new ConditionDef { parameter = parameter, mode = mode });
			return Declare(parameter, type, 0);
		}

		// ---- parameters not named by any condition (or with a non-zero default) ----
		public RuntimeAnimatorController Param(string parameter, bool defaultValue) { return Declare(parameter, ParamType.Bool, defaultValue ? 1 : 0, true); }
		public RuntimeAnimatorController Param(string parameter, int defaultValue) { return Declare(parameter, ParamType.Int, defaultValue, true); }
		public RuntimeAnimatorController TriggerParam(string parameter) { return Declare(parameter, ParamType.Trigger, 0, true); }
		RuntimeAnimatorController Declare(string parameter, ParamType type, float value, bool explicitly = false)
		{
			var p = FindParameter(parameter);
			if (p == null) parameters.Add(new ParameterDef { name = parameter, type = type, defaultValue = value });
			else if (explicitly) { p.type = type; p.defaultValue = value; }
			return this;
		}
	}

	public struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(float normalizedTime) { this.normalizedTime = normalizedTime; }
		/// Integer part = completed loops; > 1 once a non-looping clip has ended.
		public float normalizedTime { get; }
	}

	public struct AnimatorClipInfo
	{
		internal AnimatorClipInfo(AnimationClip clip) { this.clip = clip; }
		public AnimationClip clip { get; }
	}

	public class Animator : Behaviour, IEngineAnimate
	{
		class Run { public RuntimeAnimatorController.LayerDef layer; public RuntimeAnimatorController.StateDef state; public float time, lastEvent; public int loops; }

		RuntimeAnimatorController controller;
		public float speed = 1f;
		public AnimatorUpdateMode updateMode;
		[NonSerialized] Dictionary<string, float> values;
		[NonSerialized] Run[] runs;
		[NonSerialized] HashSet<string> warned;

		public RuntimeAnimatorController runtimeAnimatorController { get { return controller; } set { controller = value; Rebind(); } }

		void IEngineAnimate.EngineAnimate() { Update(updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime); }

		/// Back to the default states at time 0 and the parameters' default values.
		public void Rebind()
		{
			values = new Dictionary<string, float>();
			if (controller == null) { runs = new Run[0]; return; }
			foreach (var p in controller.parameters) values[p.name] = p.defaultValue;
			runs = controller.layers.Select(l => new Run { layer = l }).ToArray();
			foreach (var r in runs)
			{
				var s = r.layer.states.Find(x => x.name == r.layer.defaultState);
				if (s != null) Enter(r, s, 0);
			}
		}
		void Ensure() { if (values == null || runs == null) Rebind(); }

		// ---- parameters (with no controller, values are simply kept) ----
		bool Known(string parameter)
		{
			Ensure();
			if (controller == null || controller.FindParameter(parameter) != null) return true;
			Warn("no parameter called '" + parameter + "' in the controller");
			return false;
		}
		void Set(string parameter, float value) { if (Known(parameter)) values[parameter] = value; }
		float Get(string parameter) { return Known(parameter) && values.TryGetValue(parameter, out float v) ? v : 0; }
		public void SetBool(string name, bool value) { Set(name, value ? 1 : 0); }
		public void SetInteger(string name, int value) { Set(name, value); }
		public void SetTrigger(string name) { Set(name, 1); }
		public bool GetBool(string name) { return Get(name) != 0; }
		public int GetInteger(string name) { return (int)Get(name); }
		public float GetFloat(string name) { return Get(name); }

		// ---- states ----
		/// Unity's rule: with no start time, playing the state already current does not restart it.
		/// With no layer number, the first layer that has the state plays it.
		public void Play(string state, int layerNo = -1, float startAt = float.NegativeInfinity)
		{
			Ensure();
			for (int i = 0; i < runs.Length; i++)
			{
				if (layerNo >= 0 && i != layerNo) continue;
				var s = runs[i].layer.states.Find(x => x.name == state);
				if (s == null) continue;
				if (float.IsNegativeInfinity(startAt)) { if (runs[i].state == s) return; startAt = 0; }
				Enter(runs[i], s, startAt);
				return;
			}
			Warn("Play: no state called '" + state + "'" + (layerNo >= 0 ? " on layer " + layerNo : ""));
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerNo)
		{
			var r = RunAt(layerNo);
			if (r?.state == null) return default(AnimatorStateInfo);
			float len = r.state.clip.length;
			float norm = r.loops + (len > 0 ? r.time / len : 1f);
			return new AnimatorStateInfo(norm);
		}
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerNo)
		{
			var r = RunAt(layerNo);
			return r?.state == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(r.state.clip) };
		}
		/// Host/tools helper (not in Unity): the current state's name on the first layer, or null.
		public string GetCurrentStateName() { return RunAt(0)?.state?.name; }
		Run RunAt(int i) { Ensure(); return i >= 0 && i < runs.Length ? runs[i] : null; }

		// ---- evaluation ----
		/// Advances every layer by seconds * speed at once: transitions, clip time, loops, then the passed events are sent.
		public void Update(float seconds)
		{
			Ensure();
			if (controller == null) return;
			float dt = Math.Max(0f, seconds * speed);
			var passed = new List<AnimationEvent>();
			foreach (var r in runs) Step(r, dt, passed);
			foreach (var e in passed) Send(e);
		}

		void Step(Run r, float dt, List<AnimationEvent> passed)
		{
			for (int guard = 0; guard < 64 && r.state != null; guard++)
			{
				var t = r.layer.anyState.Find(x => (x.to != r.state.name || HasTrigger(x)) && Holds(x)) ?? r.state.transitions.Find(x => !x.hasExitTime && Holds(x));
				if (t != null) { Take(r, t); continue; }
				float len = r.state.clip.length;
				var exit = r.time + dt >= len ? r.state.transitions.Find(x => x.hasExitTime && Holds(x)) : null;
				if (exit != null)
				{
					if (len > r.time) { Pass(r, len, passed); dt -= len - r.time; }
					Take(r, exit);
					continue;
				}
				if (r.state.clip.isLooping && len > 0 && r.time + dt >= len)
				{
					Pass(r, len, passed);
					dt -= len - r.time;
					r.time = 0; r.lastEvent = -1; r.loops++;
					continue;
				}
				Pass(r, r.time + dt, passed);
				r.time += dt;
				return;
			}
		}

		void Pass(Run r, float upTo, List<AnimationEvent> passed)
		{
			foreach (var e in r.state.clip.EventList)
				if (e.time > r.lastEvent && e.time <= upTo) passed.Add(e);
			r.lastEvent = upTo;
		}

		bool Holds(RuntimeAnimatorController.TransitionDef t)
		{
			if (t.conditions.Count == 0) return t.hasExitTime;
			foreach (var c in t.conditions)
			{
				values.TryGetValue(c.parameter, out float v);
				if ((v != 0) != (c.mode == RuntimeAnimatorController.ConditionMode.If)) return false;
			}
			return true;
		}

		bool IsTrigger(string parameter) { return controller.FindParameter(parameter)?.type == RuntimeAnimatorController.ParamType.Trigger; }
		bool HasTrigger(RuntimeAnimatorController.TransitionDef t) { return t.conditions.Exists(c => IsTrigger(c.parameter)); }

		void Take(Run r, RuntimeAnimatorController.TransitionDef t)
		{
			foreach (var c in t.conditions)
				if (IsTrigger(c.parameter)) values[c.parameter] = 0;
			var s = r.layer.states.Find(x => x.name == t.to);
			if (s == null) { Warn("transition to unknown state '" + t.to + "'"); r.state = null; return; }
			Enter(r, s, 0);
		}

		static void Enter(Run r, RuntimeAnimatorController.StateDef s, float normalizedTime)
		{
			r.state = s;
			r.loops = 0;
			r.time = s.clip.length * Math.Max(0f, normalizedTime);
			r.lastEvent = normalizedTime > 0 ? r.time : -1f;
		}

		// An event goes to the scripts on this object by message, with the parameter the receiving method takes (an int, or else the string).
		void Send(AnimationEvent e)
		{
			if (this == null || !gameObject.activeInHierarchy) return;
			foreach (var mb in GetComponents<MonoBehaviour>())
			{
				MethodInfo m = Engine.FindMethod(mb.GetType(), e.functionName, 1) ?? Engine.FindMethod(mb.GetType(), e.functionName, 0);
				if (m == null) continue;
				var ps = m.GetParameters();
				if (ps.Length == 0) { gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver); return; }
				object arg = ps[0].ParameterType == typeof(int) ? e.intParameter : (object)e.stringParameter;
				gameObject.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
				return;
			}
			Warn("nothing on the object takes the animation event '" + e.functionName + "'");
		}

		void Warn(string message)
		{
			if (warned == null) warned = new HashSet<string>();
			if (warned.Add(message)) Debug.LogWarning("Animator '" + name + "': " + message);
		}
	}
}
