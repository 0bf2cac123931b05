// Stand-in for Unity's Instantiate: clones an object tree with its components' serialized fields (public or
// [SerializeField]), pointing references inside the tree at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            int saved = EngineLoop.buildingAssets;
            EngineLoop.buildingAssets = 0;
            GameObject copy = null;
            try
            {
                EngineLoop.Build(() =>
                {
                    copy = CloneTree(source, map);
                    copy.name = source.name + "(Clone)";
                    foreach (var pair in map.ToArray())
                    {
                        if (pair.Key is MonoBehaviour) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                    }
                });
            }
            finally
            {
                EngineLoop.buildingAssets = saved;
            }
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = copy.AddComponent(c.GetType());
                map[c] = cc;
                if (!(c is MonoBehaviour)) CopyFields(c, cc, c.GetType(), map);
                if (c is Behaviour) ((Behaviour)cc).enabled = ((Behaviour)c).enabled;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            copy.SetActive(source.activeSelf);
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly;
                    if (!serialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    object value;
                    if (TryCloneValue(f.GetValue(from), map, out value)) f.SetValue(to, value);
                }
            }
        }

        static bool TryCloneValue(object value, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            // Any struct is copied as it stands, even one Unity would not serialize because it
            // lacks [Serializable], and Object references inside a struct are not pointed at the
            // clones; a null reference stays null, whereas Unity gives a null field of a
            // serializable class a new default instance.
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object)
            {
                Object mapped;
                if (map.TryGetValue((Object)value, out mapped)) result = mapped;
                return true;
            }
            if (value is Array)
            {
                Array a = (Array)((Array)value).Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    object item;
                    if (TryCloneValue(a.GetValue(i), map, out item)) a.SetValue(item, i);
                }
                result = a;
                return true;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object copy;
                    list.Add(TryCloneValue(item, map, out copy) ? copy : null);
                }
                result = list;
                return true;
            }
            if (type.IsSerializable && !(value is IEnumerable))
            {
                result = Activator.CreateInstance(type, true);
                CopyFields(value, result, type, map);
                return true;
            }
            return false;
        }
    }
}
