// Shared builder of the game's modals: a GenericModal (com.lantavik.travelchef's subclass, the one the game's fields name) with
// its animator and its container. The animator runs in unscaled time (an open modal pauses the game): quiet "close" →
// "opening" (raises openComplete at its end) → quiet "open" → "closing" (raises closeComplete) → "close". The container is
// what the open/close clips show and hide: the modal's onOpenStart shows it and onCloseComplete hides it, as the clips'
// active curve does in the editor. A "Close" button in it calls DoModalClose.
using UnityEngine;
using com.lantavik.travelchef;

namespace ExampleHost
{
	public static class ModalBuilders
	{
		public const float OpenSeconds = 0.25f;

		/// <summary>The modal's states and events; more layers or parameters can follow (Layer(...), Param(...)).</summary>
		public static RuntimeAnimatorController Controller(string name)
		{
			return new RuntimeAnimatorController(name)
				.State("close", 1f, loop: true).To("opening").When("isOpen", true)
				.State("opening", OpenSeconds).Event(OpenSeconds, "AnimationEvent", "openComplete").OnEnd("open")
				.State("open", 1f, loop: true).To("closing").When("isOpen", false)
				.State("closing", OpenSeconds).Event(OpenSeconds, "AnimationEvent", "closeComplete").OnEnd("close")
				.Param("isInvisible", false);
		}

		/// <summary>A modal object under parent with its uid; its scripts are added after the GenericModal and its content goes
		/// in the returned modal's rectContainer.</summary>
		public static GenericModal Modal(string name, Transform parent, string uid, RuntimeAnimatorController controller = null)
		{
			var go = Build.UI(name, parent);
			Build.Animator(go, controller ?? Controller(name), unscaled: true);
			var modal = go.AddComponent<GenericModal>();
			modal.uid = uid;
			var container = Build.UI("Container", go.transform);
			container.SetActive(false);
			modal.rectContainer = container.GetComponent<RectTransform>();
			modal.onOpenStart.AddPersistentListener(container, "SetActive", true);
			modal.onCloseComplete.AddPersistentListener(container, "SetActive", false);
			Build.Button("Close", container.transform, modal, "DoModalClose");
			return modal;
		}
	}
}
