// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes from the build list that the host registers,
// loaded and unloaded, single or additive, at once or over frames.
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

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
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			Engine.activeScene = scene.data;
			return true;
		}
		public static Scene GetSceneByName(string name) { return new Scene(Engine.scenes.LastOrDefault(s => s.name == name)); }
		public static Scene GetSceneAt(int index) { return new Scene(Engine.scenes[index]); }

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Engine.RequestLoad(sceneName, mode, false); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Engine.RequestLoad(sceneName, mode, true); }
		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
		public static AsyncOperation UnloadSceneAsync(Scene scene) { return Engine.RequestUnload(scene.data); }
	}

	public static class SceneUtility
	{
		internal static string PathOf(string sceneName) { return "Assets/Scenes/" + sceneName + ".unity"; }

		public static string GetScenePathByBuildIndex(int buildIndex)
		{
			return buildIndex >= 0 && buildIndex < Engine.buildList.Count ? PathOf(Engine.buildList[buildIndex].name) : string.Empty;
		}
	}
}
