// Stand-in of UnityEngine.SceneManagement: a scene is a builder the host registered under its name.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the start of the next frame: every root not kept by DontDestroyOnLoad goes, then the scene's builder runs.</summary>
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.RequestScene(sceneName);
        }
    }
}
