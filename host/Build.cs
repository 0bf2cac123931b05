// Helpers for the host's scene builders: they create objects and fields as a scene file would hold them
// (blank placeholders for art).
using System;
using UnityEngine;

namespace Host
{
    public static class Build
    {
        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static GameObject Obj(string name, GameObject parent, bool active = true)
        {
            return Obj(name, parent == null ? null : parent.transform, active);
        }

        public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
        {
            T c = go.AddComponent<T>();
            if (init != null) init(c);
            return c;
        }

        /// <summary>A new object holding one component.</summary>
        public static T Obj<T>(string name, GameObject parent = null, Action<T> init = null, bool active = true) where T : Component
        {
            return Add(Obj(name, parent, active), init);
        }

        /// <summary>"UI Root/Camera", NGUI's camera, under which widgets and notifications go.</summary>
        public static GameObject UiRoot()
        {
            GameObject root = Obj("UI Root");
            return Obj<Camera>("Camera", root, c => c.orthographicSize = 1).gameObject;
        }

        /// <summary>The scene's main camera (2D world).</summary>
        public static Camera MainCamera()
        {
            var go = Obj("Main Camera");
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0, 0, -10);
            return Add<Camera>(go);
        }

        public static UILabel Label(GameObject parent, string name, string text = "")
        {
            return Obj<UILabel>(name, parent, l => l.text = text);
        }

        public static UISprite Sprite(GameObject parent, string name, string spriteName = "")
        {
            return Obj<UISprite>(name, parent, s => s.spriteName = spriteName);
        }

        /// <summary>An NGUI button with a label that runs the callbacks on click.</summary>
        public static GameObject Button(GameObject parent, string name, params EventDelegate.Callback[] onClick)
        {
            var button = Obj<UIButton>(name, parent);
            Label(button.gameObject, "Label", name);
            foreach (EventDelegate.Callback c in onClick) button.onClick.Add(new EventDelegate(c));
            return button.gameObject;
        }

        /// <summary>An NGUI button that calls a script's method by name (as a prefab's inspector would).</summary>
        public static GameObject Button(GameObject parent, string name, MonoBehaviour target, string method)
        {
            var button = Obj<UIButton>(name, parent);
            Label(button.gameObject, "Label", name);
            button.onClick.Add(new EventDelegate(target, method));
            return button.gameObject;
        }
    }
}
