// A plain stand-in for the game engine's UI and scene modules (UnityEngine.UI,
// UnityEngine.SceneManagement), not the real ones: only the members that src/ calls.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float fill = 1;

        public float fillAmount
        {
            get => fill;
            set
            {
                fill = value;
                Engine.Log(this, $"fill {value:0.##}");
            }
        }
    }

    public class Text : Behaviour
    {
        string content;

        public string text
        {
            get => content;
            set
            {
                content = value;
                Engine.Log(this, "text " + value);
            }
        }
    }

    public class Button : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Scene active;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Destroys every object and names the active scene; the caller then builds the scene.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.Clear();
            active.name = sceneName;
        }
    }
}
