// Stand-in for the Unity engine's UI and scene modules.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component { public string text; }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color;
    }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(string name);

    public static class SceneManager
    {
        public static Dictionary<string, Action> builders = new();
        static string active;

        public static Scene GetActiveScene() => new(active);

        public static void LoadScene(string name)
        {
            Engine.objects.Clear();
            Engine.routines.Clear();
            active = name;
            // Builds the scene at once; Unity finishes LoadScene on the next frame.
            builders[name]();
        }
    }
}
