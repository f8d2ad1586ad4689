// Stand-in for Unity's scene manager (see Engine.cs): loading a scene destroys every object and has the host build it.
namespace UnityEngine.SceneManagement;

public struct Scene {
	public int buildIndex;
	public string name;
}

public static class SceneManager {
	public static Scene GetActiveScene() {
		return new Scene { buildIndex = Engine.Scene, name = Engine.SceneNames[Engine.Scene] };
	}

	public static void LoadScene(int Index) {
		// Loads at once, mid-frame; Unity completes it next frame.
		Engine.Load(Index);
	}

	public static void LoadScene(string Name) {
		Engine.Load(System.Array.IndexOf(Engine.SceneNames, Name));
	}
}
