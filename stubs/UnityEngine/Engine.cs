// Stand-in for the Unity engine (not Unity's code): time, screen, saved settings, input, the camera and
// scenes, written from the calls that the game's scripts make.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal const float fixedDeltaTime = 0.02f;
        internal static float time;

        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float unscaledDeltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    /// <summary>Kept in memory; a missing key reads 0.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
    }

    /// <summary>Nothing is closed or opened: the host reads what was asked.</summary>
    public static class Application
    {
        public static void Quit() => Host.QuitRequested = true;
        public static void OpenURL(string url) => Host.OpenedUrl = url;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Host.mousePosition;
        public static bool GetMouseButton(int button) => button == 0 && Host.mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && Host.mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && Host.mouseUp;
    }

    /// <summary>An orthographic camera: orthographicSize world units from the screen centre to its top.</summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam && cam.enabled) return cam;
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.rotation * Vector3.forward);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }

        public string name { get; }
        public int buildIndex { get; }
    }

    /// <summary>Loads take effect at the end of the frame, through the host's build list.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => Host.ActiveScene;
        public static void LoadScene(int sceneBuildIndex) => Host.RequestLoad(sceneBuildIndex);
        public static void LoadScene(string sceneName) => Host.RequestLoad(Host.IndexOf(sceneName));
    }
}
