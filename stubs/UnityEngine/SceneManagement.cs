// Stand-in for the Unity engine: SceneManager.LoadScene (scenes built by the player's registered builders) and UnityEngine.Events.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the end of the frame: objects not kept by DontDestroyOnLoad are
        /// destroyed, then the scene registered under this name is built.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            EngineCore.RequestScene(sceneName);
        }
    }
}

namespace UnityEngine.Events
{
}
