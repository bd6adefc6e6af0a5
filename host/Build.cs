// Small helpers the scene builders use to make objects as the Unity editor would: objects, UI, buttons wired to a
// method as the inspector does, animators with their controller description, and blank placeholder art.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ExampleHost
{
	public static class Build
	{
		public static GameObject Obj(string name, Transform parent = null, params Type[] components)
		{
			var go = new GameObject(name, components);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		public static GameObject UI(string name, Transform parent = null, params Type[] components)
		{
			var types = new Type[components.Length + 1];
			types[0] = typeof(RectTransform);
			components.CopyTo(types, 1);
			return Obj(name, parent, types);
		}

		public static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
		{
			T c = go.AddComponent<T>();
			setup?.Invoke(c);
			return c;
		}

		/// <summary>A button whose onClick calls target.method([argument]), as set in the inspector.</summary>
		public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, object argument = null)
		{
			var button = UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
			if (target != null)
			{
				if (argument != null) button.onClick.AddPersistentListener(target, method, argument);
				else button.onClick.AddPersistentListener(target, method);
			}
			return button;
		}

		public static Text Text(string name, Transform parent, string text = "")
		{
			var t = UI(name, parent, typeof(Text)).GetComponent<Text>();
			t.text = text;
			return t;
		}

		public static Image Image(string name, Transform parent)
		{
			var image = UI(name, parent, typeof(Image)).GetComponent<Image>();
			image.sprite = UnityEngine.Sprite.Placeholder(name);
			return image;
		}

		public static SpriteRenderer Sprite(string name, Transform parent, float width = 1, float height = 1)
		{
			var sr = Obj(name, parent, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
			sr.sprite = UnityEngine.Sprite.Placeholder(name, width, height);
			return sr;
		}

		/// <summary>An animator with its controller; unscaled ones keep playing while a modal pauses the game.</summary>
		public static Animator Animator(GameObject go, RuntimeAnimatorController controller, bool unscaled = false)
		{
			var animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
			animator.runtimeAnimatorController = controller;
			if (unscaled) animator.updateMode = AnimatorUpdateMode.UnscaledTime;
			return animator;
		}
	}
}
