// Stand-in for the game engine's scene manager (UnityEngine.SceneManagement): the host builds the scenes registered under their names.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public class Scene
    {
        internal Scene(string name) => this.name = name;

        public string name { get; }
        public bool isLoaded { get; internal set; }
        public GameObject[] GetRootGameObjects() => Host.objects.Where(g => g.scene == this && !g.destroyed && g.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        // Objects made before any scene is loaded belong to an untitled scene.
        internal static readonly List<Scene> loaded = new() { new Scene("") { isLoaded = true } };
        internal static Scene active = loaded[0];

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Host.Load(sceneName, mode);
        public static Scene GetSceneByName(string name) => loaded.FirstOrDefault(s => s.name == name) ?? new Scene(name);

        public static void UnloadSceneAsync(string sceneName)
        {
            if (loaded.FirstOrDefault(s => s.name == sceneName) is { } scene)
            {
                Host.Unload(scene);
            }
        }
    }
}
