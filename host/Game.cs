// The host example does the engine's part: it registers the scene and prefab builders, starts the stand-in
// server when none runs, loads Splash and turns typed commands into input and frames. The tests drive it too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
    /// <summary>Marks a static method that builds the scene (or Resources prefab) of that name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class BuildsAttribute : Attribute
    {
        public readonly string Name;
        public readonly bool Prefab;
        public BuildsAttribute(string name, bool prefab = false)
        {
            Name = name;
            Prefab = prefab;
        }
    }

    public static class Game
    {
        public const string Help = "click <path> | tap <x> <y> | swipe left|right | key <KeyCode> | "
            + "input <path> <text> | select <path> <value> | wait <seconds> | show | prefs | scene | quit";

        /// <summary>"Dummy" or "GooglePlay": the platform types the Intro's PlatformManager creates.</summary>
        public static string Platform { get; private set; } = "Dummy";

        static StandIn.StandInServer server;

        public static void Setup(string platform, string firstScene = "Splash")
        {
            Platform = platform;
            EngineLoop.Reset();
            // Room events come over the network in real time: let each frame wait for them a little.
            EngineLoop.SleepPerFrame = platform == "GooglePlay" ? 5 : 0;
            Directory.SetCurrentDirectory(Settings.DataFolder);
            StartServer();
            foreach (MethodInfo m in typeof(Game).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                BuildsAttribute b = m.GetCustomAttribute<BuildsAttribute>();
                if (b == null) continue;
                if (b.Prefab) EngineLoop.RegisterResource(b.Name, () => (UnityEngine.Object)m.Invoke(null, null));
                else EngineLoop.RegisterScene(b.Name, () => m.Invoke(null, null));
            }
            Load(firstScene);
        }

        /// <summary>Loads a scene as the game does (at the end of the next frame).</summary>
        public static void Load(string scene)
        {
            Application.LoadLevel(scene);
            EngineLoop.Frame();
        }

        /// <summary>Starts the stand-in server in this process unless one already answers on its port.</summary>
        static void StartServer()
        {
            string[] address = Settings.Server.Split(':');
            int port = int.Parse(address[1]);
            if (Environment.GetEnvironmentVariable("ALTADOR_TCP_HOST") == null)
            {
                Environment.SetEnvironmentVariable("ALTADOR_TCP_HOST", address[0]);
                Environment.SetEnvironmentVariable("ALTADOR_TCP_PORT", (port + 1).ToString());
            }
            if (server != null) return;
            try
            {
                var s = new StandIn.StandInServer();
                s.Start(port);
                server = s;
            }
            catch (Exception)
            {
                // Another host (or the server program) already serves this port.
            }
        }

        /// <summary>Runs one typed command and returns what it shows.</summary>
        public static string Run(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string scene = EngineLoop.LoadedScene;
            string output;
            try
            {
                output = Command(words[0], words.Skip(1).ToArray());
            }
            catch (Exception e)
            {
                output = "error: " + e.Message;
            }
            if (EngineLoop.LoadedScene != scene) output += (output.Length > 0 ? "\n" : "") + "scene: " + EngineLoop.LoadedScene;
            return output;
        }

        static string Command(string verb, string[] args)
        {
            switch (verb)
            {
                case "click":
                    Click(Find(string.Join(" ", args)));
                    return Settle();
                case "tap":
                    Tap(new Vector3(Number(args[0]), Number(args[1]), 0));
                    return Settle();
                case "swipe":
                    Swipe(args[0] == "left" ? -1 : 1);
                    return Settle();
                case "key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), args[0], true);
                    Input.FeedKey(key, true);
                    EngineLoop.Frame();
                    Input.FeedKey(key, false);
                    return Settle();
                case "input":
                    UIInput input = FindWithValue(args, out string text).GetComponent<UIInput>();
                    input.value = text;
                    input.Submit();
                    return Settle();
                case "select":
                    FindWithValue(args, out string value).GetComponent<UIPopupList>().value = value;
                    return Settle();
                case "wait":
                    EngineLoop.Run(Number(args[0]));
                    return "";
                case "show":
                    return Show();
                case "prefs":
                    return string.Join("\n", PlayerPrefs.All().Select(p => p.Key + " = " + p.Value));
                case "scene":
                    return EngineLoop.LoadedScene;
                case "quit":
                    EngineLoop.Quit();
                    return "bye";
                default:
                    return "unknown command; " + Help;
            }
        }

        static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

        /// <summary>Half a second of frames after each input, so its results show.</summary>
        static string Settle()
        {
            EngineLoop.Run(0.5f);
            return "";
        }

        /// <summary>An active object by path ("UI Root/Camera/Button") or, failing that, by name.</summary>
        public static GameObject Find(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go == null) throw new ArgumentException("no active object " + path);
            return go;
        }

        /// <summary>The longest leading words that name an active object (paths may hold spaces); the rest is the value.</summary>
        static GameObject FindWithValue(string[] args, out string value)
        {
            for (int k = args.Length - 1; k > 0; k--)
            {
                GameObject go = GameObject.Find(string.Join(" ", args.Take(k)));
                if (go == null) continue;
                value = string.Join(" ", args.Skip(k));
                return go;
            }
            throw new ArgumentException("no active object " + string.Join(" ", args));
        }

        /// <summary>NGUI's OnClick for a widget; a tap at its position for a 2D collider (such as a tile).</summary>
        public static void Click(GameObject go)
        {
            if (go.GetComponent<Collider2D>() != null && go.GetComponent<UIButton>() == null)
            {
                Tap(Camera.main.WorldToScreenPoint(go.transform.position));
            }
            else
            {
                NGUITools.Click(go);
                EngineLoop.Frame();
            }
        }

        public static void Tap(Vector3 screen)
        {
            Input.FeedMouse(screen, 0, true);
            Input.FeedTouches(new Touch { fingerId = 0, position = screen, phase = TouchPhase.Began, tapCount = 1 });
            SendMouse(screen, "OnMouseDown");
            EngineLoop.Frame();
            Input.FeedMouse(screen, 0, false);
            Input.FeedTouches(new Touch { fingerId = 0, position = screen, phase = TouchPhase.Ended, tapCount = 1, deltaTime = EngineLoop.Step });
            SendMouse(screen, "OnMouseUp");
            EngineLoop.Frame();
        }

        /// <summary>OnMouseDown / OnMouseUp go to the 2D collider under the pointer, as the engine sends them.</summary>
        static void SendMouse(Vector3 screen, string message)
        {
            if (Camera.main == null) return;
            Collider2D hit = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(screen));
            if (hit != null) hit.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>A quick drag across the middle of the screen (direction -1: to the left).</summary>
        static void Swipe(int direction)
        {
            float y = Screen.height / 2f, from = Screen.width * (direction < 0 ? 0.8f : 0.2f), to = Screen.width * (direction < 0 ? 0.2f : 0.8f);
            const int steps = 4;
            Vector2 last = new Vector2(from, y);
            for (int i = 0; i <= steps; i++)
            {
                Vector2 p = new Vector2(from + (to - from) * i / steps, y);
                TouchPhase phase = i == 0 ? TouchPhase.Began : i == steps ? TouchPhase.Ended : TouchPhase.Moved;
                Input.FeedMouse(p, 0, i < steps);
                Input.FeedTouches(new Touch { fingerId = 0, position = p, deltaPosition = p - last, deltaTime = EngineLoop.Step, phase = phase });
                last = p;
                EngineLoop.Frame();
            }
        }

        /// <summary>The active objects with their label texts, sprites and positions.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (GameObject root in EngineLoop.Roots())
            {
                Show(root.transform, 0, sb);
            }
            foreach (string drawn in GUI.Drawn) sb.Append("gui ").Append(drawn).Append('\n');
            return sb.ToString().TrimEnd();
        }

        static void Show(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(t.name);
            UILabel label = t.GetComponent<UILabel>();
            if (label != null) sb.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
            UISprite sprite = t.GetComponent<UISprite>();
            if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" [").Append(sprite.spriteName).Append(']');
            TextMesh mesh = t.GetComponent<TextMesh>();
            if (mesh != null) sb.Append(" \"").Append(mesh.text).Append('"');
            UISlider slider = t.GetComponent<UISlider>();
            if (slider != null) sb.Append(" value ").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture));
            UIPopupList list = t.GetComponent<UIPopupList>();
            if (list != null) sb.Append(" {").Append(string.Join("|", list.items)).Append("} = ").Append(list.value);
            sb.Append(" at ").Append(t.position).Append('\n');
            foreach (Transform child in t) Show(child, depth + 1, sb);
        }
    }
}
