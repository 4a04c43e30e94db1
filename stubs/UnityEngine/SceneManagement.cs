// Stand-in for the engine's SceneManager: scenes come from the scene table (Player.Scenes); a load
// registers the scene at once and builds it at the end of the frame.
using System.Linq;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Scene structs wrap Engine's SceneData, and every load, unload or lookup goes through
	/// Engine's shared scene list.
	/// </summary>
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly SceneData data;
		internal Scene(SceneData data) { this.data = data; }
		internal SceneData Data { get { return data; } }
		public string name { get { return data?.name; } }
		public int buildIndex { get { return data == null ? -1 : data.buildIndex; } }
		public bool isLoaded { get { return data != null && data.isLoaded; } }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			int index = Player.Scenes.FindIndex(s => s.Key == sceneName);
			if (index < 0) { Debug.LogError("Scene '" + sceneName + "' is not in the scene table"); return; }
			LoadScene(index, mode);
		}
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			// A build index outside the scene table throws here, while Unity logs an error
			// instead.
			SceneData s = Engine.Prepare(sceneBuildIndex);
			Engine.pendingLoads.Add(() =>
			{
				if (mode == LoadSceneMode.Single)
					foreach (SceneData other in Engine.scenes.Where(o => o != s && o.isLoaded).ToList()) Engine.Unload(other);
				Engine.Build(s);
				if (mode == LoadSceneMode.Single) Engine.activeScene = s;
			});
		}
		public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			Engine.activeScene = scene.Data;
			return true;
		}
		public static Scene GetSceneByName(string name) { return new Scene(Engine.scenes.FirstOrDefault(s => s.name == name)); }
		public static bool UnloadScene(string sceneName) { SceneData s = GetSceneByName(sceneName).Data; if (s == null) return false; Engine.Unload(s); return true; }
	}
}
