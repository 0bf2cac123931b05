// Stand-in for the rest of Unity's API that the game names: editor attributes, UnityEvent, SceneManager,
// AnimationCurve, 3D collision types, immediate-mode GUI and the Android bridge classes (reached only on
// Android paths). The engine is not available here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public partial class Collider : Component { }
    public partial class UnityException : Exception { public UnityException(string message) : base(message) { } }
    public partial class Collision { public Collider collider; }

    public partial struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Evaluates linearly between its keys (a straight 0..1 line when it has none).</summary>
    [Serializable]
    public partial class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1)); }
        public float Evaluate(float t)
        {
            if (keys == null || keys.Length == 0) return t;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (t <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return b.time == a.time ? b.value : a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public partial class GUIStyle
    {
        public int fontSize;
        public FontStyle fontStyle;
    }

    /// <summary>Immediate-mode GUI: what OnGUI draws is kept for the frame (the host shows it); a button
    /// answers true in the frame the mouse goes down inside it (GUI y runs from the top).</summary>
    public static partial class GUI
    {
        public static readonly List<string> Drawn = new List<string>();
        static int drawnFrame = -1;

        static void Draw(Rect r, string what)
        {
            if (drawnFrame != Time.frameCount)
            {
                Drawn.Clear();
                drawnFrame = Time.frameCount;
            }
            Drawn.Add(what + " at " + r);
        }

        static bool Clicked(Rect r)
        {
            Vector3 m = Input.mousePosition;
            return Input.GetMouseButtonDown(0) && r.Contains(new Vector2(m.x, Screen.height - m.y));
        }

        public static void Label(Rect r, string text) { Draw(r, "label \"" + text + "\""); }
        public static bool Button(Rect r, string text) { Draw(r, "button \"" + text + "\""); return Clicked(r); }
        public static bool Button(Rect r, Texture image, GUIStyle style) { Draw(r, "button " + (image == null ? "" : image.name)); return Clicked(r); }
        public static int SelectionGrid(Rect r, int selected, Texture[] images, int xCount, GUIStyle style)
        {
            Draw(r, "grid of " + images.Length);
            return selected;
        }
    }

    /// <summary>Android's Java bridge: exists for the compiler; Android paths are never taken here.</summary>
    public partial class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw new PlatformNotSupportedException("Android only"); }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public void Call(string method, params object[] args) { }
        public T CallStatic<T>(string method, params object[] args) { return default(T); }
        public void Dispose() { }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static partial class AndroidJNIHelper
    {
        public static bool debug;
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { return IntPtr.Zero; }
        public static jvalue[] CreateJNIArgArray(object[] args) { return new jvalue[0]; }
    }

    public partial struct jvalue { }

    public static partial class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return IntPtr.Zero; }
    }
}

namespace UnityEngine.Events
{
    [Serializable]
    /// <summary>The inspector's persistent calls; the host's scenes wire none.</summary>
    public partial class UnityEvent
    {
        public void Invoke() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static partial class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineLoop.LoadScene(sceneName); }
    }
}

namespace UnityEngine.UI
{
    // MessageLabel names this namespace; it uses none of its types.
    internal static class Namespace { }
}

namespace UnityEngine.Assertions
{
    // Platform_Base_Internal names this namespace; it uses none of its types.
    internal static class Namespace { }
}
