// Stand-in for the Unity engine (UnityEngine): GameObject — components, activation, tag and layer, lookups and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Holds the components, activation and scene of an object, and forwards lifecycle changes to
	/// Engine.
	/// </summary>
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal Engine.SceneData sceneData;
		[NonSerialized] Transform ownTransform;
		internal bool active = true;
		public string tag;
		public int layer;

		public GameObject(string name) : this(name, Type.EmptyTypes) { }
		public GameObject(string name, params Type[] withTypes)
		{
			this.name = name;
			Type transformType = withTypes.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
			ownTransform = (Transform)Engine.Construct(transformType);
			Attach(ownTransform);
			sceneData = Engine.SceneForNewObject();
			Engine.Register(this);
			foreach (Type t in withTypes)
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		internal GameObject(string name, Transform transform, Engine.SceneData scene)
		{
			this.name = name;
			ownTransform = transform;
			Attach(transform);
			sceneData = scene;
			Engine.Register(this);
		}

		internal void Attach(Component c) { c.go = this; components.Add(c); }

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public Scene scene { get { return new Scene(sceneData); } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			Engine.OnActiveChanged(this, was);
		}

		/// <summary>
		/// tag starts as null here, not "Untagged". CompareTag only compares strings, where Unity
		/// logs an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string wanted) { return tag == wanted; }

		// ---- Components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.needed) == null) AddComponent(req.needed);
			var c = (Component)Engine.Construct(type);
			Attach(c);
			Engine.OnComponentAdded(c);
			return c;
		}

		IEnumerable<Component> Live() { return components.Where(c => !c.destroyed); }

		public T GetComponent<T>() { return (T)(object)Live().FirstOrDefault(c => c is T); }
		public Component GetComponent(Type type) { return Live().FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponents<T>() { return Live().OfType<T>().ToArray(); }

		internal IEnumerable<GameObject> SelfAndDescendants(bool alsoInactive)
		{
			if (destroyed || (!alsoInactive && !activeInHierarchy)) yield break;
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject g in child.gameObject.SelfAndDescendants(alsoInactive)) yield return g;
		}

		public T GetComponentInChildren<T>(bool alsoInactive = false) { return GetComponentsInChildren<T>(alsoInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool alsoInactive = false)
		{
			return SelfAndDescendants(alsoInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy)
					foreach (T found in t.gameObject.GetComponents<T>()) return found;
			return default(T);
		}

		// ---- Messages ----
		public void SendMessage(string method, SendMessageOptions receiverRule) { SendMessage(method, null, receiverRule); }
		/// <summary>
		/// receiverRule is ignored, so RequireReceiver logs nothing when no script has the method,
		/// unlike Unity.
		/// </summary>
		public void SendMessage(string method, object value, SendMessageOptions receiverRule)
		{
			if (!activeInHierarchy) return;
			foreach (var mb in GetComponents<MonoBehaviour>())
			{
				MethodInfo m = Engine.FindMethod(mb.GetType(), method, 1) ?? Engine.FindMethod(mb.GetType(), method, 0);
				if (m == null) continue;
				Engine.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
		}
		internal bool SendMessageArgs(string method, object[] args)
		{
			bool received = false;
			foreach (var mb in GetComponents<MonoBehaviour>())
			{
				MethodInfo m = Engine.FindMethod(mb.GetType(), method, args.Length);
				if (m == null || !mb.isActiveAndEnabled) continue;
				received = true;
				Engine.Call(mb, m, args);
			}
			return received;
		}

		// ---- Static lookups ----
		public static GameObject Find(string wanted)
		{
			return Engine.LiveGameObjects().FirstOrDefault(g => g.name == wanted && g.activeInHierarchy);
		}
	}
}
