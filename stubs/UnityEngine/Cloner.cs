// Stand-in for the Unity engine (UnityEngine): what Instantiate does — copies a hierarchy and its components' serialized
// fields, re-pointing references inside the copy to the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("Instantiate was given nothing to copy");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var scene = parent != null ? parent.gameObject.sceneData : Engine.SceneForNewObject();
			GameObject copy = CloneHierarchy(source, null, map, scene);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component c) CopyFields(c, pair.Value, map);
			copy.name = source.name + "(Clone)";

			Transform t = copy.transform;
			if (parent != null)
			{
				t.parentTransform = parent;
				parent.children.Add(t);
			}
			t.position = position; t.rotation = rotation;
			Engine.OnActiveChanged(copy, false);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<object, object> map, Engine.SceneData scene)
		{
			var t = (Transform)Engine.Construct(source.transform.GetType());
			var go = new GameObject(source.name, t, scene) { tag = source.tag, layer = source.layer, active = source.activeSelf, hideFlags = source.hideFlags };
			map[source] = go;
			map[source.transform] = t;
			if (parent != null)
			{
				t.parentTransform = parent;
				parent.children.Add(t);
			}
			foreach (Component c in source.components.ToArray())
			{
				if (c is Transform) continue;
				var cc = (Component)Engine.Construct(c.GetType());
				go.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children.ToArray())
				CloneHierarchy(child.gameObject, t, map, scene);
			return go;
		}

		static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

		/// <summary>Unity's rule for scripts: public or [SerializeField] fields of serializable types; the engine's own
		/// components keep all their state.</summary>
		static bool Serialized(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsStatic || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (IsEngine(f.DeclaringType)) return true;
			if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsArray) return SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			// Any struct counts here, as do jagged and multidimensional arrays and nested lists;
			// Unity skips structs lacking [Serializable] and such nested or multidimensional
			// containers, so these fields are copied and filled here but not in Unity.
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)
				|| (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract);
		}

		/// <summary>As Unity's serializer does for a new script: null strings, arrays, lists and events in serialized fields
		/// become empty values.</summary>
		internal static void FillDefaults(object target)
		{
			for (Type t = target.GetType(); t != null && !IsEngine(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!Serialized(f) || f.GetValue(target) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(target, string.Empty);
					else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else if (!typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.IsInterface && ft.GetConstructor(Type.EmptyTypes) != null)
						f.SetValue(target, Activator.CreateInstance(ft));
				}
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (Serialized(f)) f.SetValue(target, CopyValue(f.GetValue(source), map));
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsValueType || value is string) return value;
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && t.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (value is UnityEventBase ev)
			{
				var copy = (UnityEventBase)Activator.CreateInstance(t, true);
				foreach (var call in ev.persistentCalls)
					copy.persistentCalls.Add(new UnityEventBase.PersistentCall { target = (Object)CopyValue(call.target, map), methodName = call.methodName, argument = CopyValue(call.argument, map), hasArgument = call.hasArgument });
				return copy;
			}
			// A [Serializable] object reached twice becomes one shared copy here through the map;
			// Unity stores such objects inline by value, so each referring field gets its own
			// copy.
			if (t.IsDefined(typeof(SerializableAttribute), false) && !map.ContainsKey(value))
			{
				object copy = Activator.CreateInstance(t, true);
				map[value] = copy;
				CopyFields(value, copy, map);
				return copy;
			}
			return map.TryGetValue(value, out object known) ? known : value;
		}
	}
}
