// The host side of the engine stand-in, which the game never sees: it does Unity's part of running
// the program: frame stepping, input, screen size, persistentDataPath and a reset for tests.
using System;
using System.IO;

namespace UnityEngine.StandIn
{
    public static class Host
    {
        static string s_persistent;
        static readonly bool[] s_buttons = new bool[3];

        /// <summary>The project's Assets folder: the nearest one above the working or program folder.</summary>
        public static string assetsPath { get; set; } = FindAssets();
        public static string persistentDataPath
        {
            get { return s_persistent ?? (persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent")); }
            set { s_persistent = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
        }

        static string FindAssets()
        {
            foreach (string start in new[] { Environment.CurrentDirectory, AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) return Path.Combine(d.FullName, "Assets").Replace('\\', '/');
            return Path.Combine(Environment.CurrentDirectory, "Assets");
        }

        public static void SetScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }
        public static Vector3 mousePosition { get { return Input.mousePosition; } set { Input.mousePosition = value; } }
        /// <summary>Holds a mouse button down or lets it go from the next frame on.</summary>
        public static void SetMouseButton(int button, bool pressed) { s_buttons[button] = pressed; }
        public static void SetKey(KeyCode key, bool pressed) { if (pressed) s_keys.Add(key); else s_keys.Remove(key); }
        static readonly System.Collections.Generic.HashSet<KeyCode> s_keys = new System.Collections.Generic.HashSet<KeyCode>();
        public static void SetTouches(params Touch[] touches) { Input.touchList = touches ?? new Touch[0]; }

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < 3; i++)
            {
                Input.buttonsDown[i] = s_buttons[i] && !Input.buttons[i];
                Input.buttonsUp[i] = !s_buttons[i] && Input.buttons[i];
                Input.buttons[i] = s_buttons[i];
            }
            Input.keysDown.Clear(); Input.keysUp.Clear();
            foreach (KeyCode k in s_keys) if (!Input.keys.Contains(k)) Input.keysDown.Add(k);
            foreach (KeyCode k in Input.keys) if (!s_keys.Contains(k)) Input.keysUp.Add(k);
            Input.keys.Clear(); Input.keys.UnionWith(s_keys);
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            Engine.Frame();
        }

        /// <summary>Runs frames of deltaTime seconds until the given game time has passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            float end = Time.time + seconds - deltaTime * Time.timeScale * 0.001f;
            while (Time.time < end) Step(deltaTime);
        }

        /// <summary>Forgets every object, the time, the input, the screen size, the loaded assets and the
        /// in-memory PlayerPrefs (read again from persistentDataPath), as at the program's start.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Resources.ClearCache();
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0; Time.timeScale = 1f;
            Array.Clear(s_buttons, 0, 3); Array.Clear(Input.buttons, 0, 3); Array.Clear(Input.buttonsDown, 0, 3); Array.Clear(Input.buttonsUp, 0, 3);
            s_keys.Clear(); Input.keys.Clear(); Input.keysDown.Clear(); Input.keysUp.Clear();
            Input.touchList = new Touch[0]; Input.mousePosition = Vector3.zero;
            SetScreenSize(768, 1136);
            Application.openedUrls.Clear(); Application.quitRequested = false;
            Debug.errors.Clear();
            RenderTexture.active = null; GL.s_pixelMatrix = null;
            PlayerPrefs.Reload();
        }
    }
}
