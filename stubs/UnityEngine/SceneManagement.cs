// Stand-in for the Unity engine (UnityEngine.SceneManagement): Scene, SceneManager, SceneUtility and LoadSceneMode — scenes from
// the build list that the host registers, loaded and unloaded, single or additive, at once or over frames.
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal readonly Engine.SceneData data;
		internal Scene(Engine.SceneData data) { this.data = data; }

		public string name { get { return data?.name; } }
		public int buildIndex { get { return data != null ? data.buildIndex : -1; } }
		public bool isLoaded { get { return data != null && data.loaded; } }
		public bool IsValid() { return data != null && !data.unloaded && data != Engine.assetScene; }
		public GameObject[] GetRootGameObjects() { var d = data; return Engine.LiveGameObjects().Where(g => g.sceneData == d && g.transform.parent == null).ToArray(); }

		public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
		public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
		public override bool Equals(object o) { return o is Scene s && s.data == data; }
		public override int GetHashCode() { return data != null ? data.GetHashCode() : 0; }
	}

	public static class SceneManager
	{
		public static int sceneCount { get { return Engine.scenes.Count; } }

		public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }
		/// <summary>
		/// Unity's SetActiveScene returns a bool; this stub returns nothing and ignores a scene
		/// that is not loaded.
		/// </summary>
		public static void SetActiveScene(Scene scene)
		{
			if (scene.isLoaded) Engine.activeScene = scene.data;
		}
		public static Scene GetSceneByName(string wanted) { return new Scene(Engine.scenes.LastOrDefault(s => s.name == wanted)); }
		public static Scene GetSceneAt(int position) { return new Scene(Engine.scenes[position]); }

		public static void LoadScene(string wanted, LoadSceneMode how) { Engine.RequestLoad(wanted, how, false); }
		public static AsyncOperation LoadSceneAsync(string wanted, LoadSceneMode how) { return Engine.RequestLoad(wanted, how, true); }
		public static AsyncOperation UnloadSceneAsync(string wanted) { return UnloadSceneAsync(GetSceneByName(wanted)); }
		public static AsyncOperation UnloadSceneAsync(Scene scene) { return Engine.RequestUnload(scene.data); }
	}

	public static class SceneUtility
	{
		public static string GetScenePathByBuildIndex(int position)
		{
			// Unity returns the scene's real path from the build settings; this stub always builds
			// it from a fixed Assets/Scenes folder and the scene's name.
			return position >= 0 && position < Engine.buildList.Count ? "Assets/Scenes/" + Engine.buildList[position].name + ".unity" : string.Empty;
		}
	}
}
