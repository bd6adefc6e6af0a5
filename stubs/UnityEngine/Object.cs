// Stand-in for the Unity engine (UnityEngine): Object and HideFlags — identity, Unity's null for destroyed objects,
// Instantiate (a real clone), Destroy, DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// DontSave has the value 0 here, so every object starts with it set. In Unity the default is
	/// None.
	/// </summary>
	public enum HideFlags { DontSave }

	public class Object
	{
		static int lastInstanceId;
		[NonSerialized] readonly int instanceId = ++lastInstanceId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;
		public HideFlags hideFlags;

		public virtual string name { get { return objectName ?? string.Empty; } set { objectName = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return instanceId; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// ---- Instantiate ----
		public static T Instantiate<T>(T prefab, Vector3 at, Quaternion facing) where T : Object { return (T)Cloner.Clone(prefab, null, at, facing); }
		public static T Instantiate<T>(T prefab, Vector3 at, Quaternion facing, Transform under) where T : Object { return (T)Cloner.Clone(prefab, under, at, facing); }

		// ---- Destroy ----
		public static void Destroy(Object doomed)
		{
			if (IsNull(doomed)) return;
			Engine.ScheduleDestroy(doomed, 0f);
		}
		public static void DestroyImmediate(Object doomed)
		{
			if (IsNull(doomed)) return;
			Engine.DestroyNow(doomed);
		}

		public static void DontDestroyOnLoad(Object keep)
		{
			GameObject go = keep as GameObject ?? ((Component)keep).gameObject;
			Engine.MoveToScene(go.transform.root.gameObject, Engine.dontDestroyScene);
		}

		// ---- Find ----
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		/// <summary>
		/// Only components are collected, so asking for GameObject finds nothing here, whereas
		/// Unity's search also returns GameObjects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject go in Engine.LiveGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is T match && !c.destroyed) found.Add(match);
			}
			return found.ToArray();
		}
	}
}
