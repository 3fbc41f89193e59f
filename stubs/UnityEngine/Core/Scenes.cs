// Stand-in for Unity's UnityEngine.SceneManagement: scene loads take effect on the next frame and run the composer the host registered.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// Only the name is kept; Unity's Scene also carries its build index, path and load state.
    /// </summary>
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Loop.Loads.Enqueue((sceneName, mode)); }
        public static Scene GetActiveScene() { return new Scene(Loop.activeScene); }

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode)
        {
            foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    handler(scene, mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ClearHandlers() { sceneLoaded = null; }
    }
}
