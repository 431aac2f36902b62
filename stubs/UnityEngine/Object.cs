// Stand-in for Unity's UnityEngine.Object: names, destroyed objects equal to null, Instantiate, Destroy,
// DontDestroyOnLoad and FindObjectsOfType over the host's scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c && !ReferenceEquals(c.go, null) ? c.go.name : objectName; }
            set { if (this is Component c && !ReferenceEquals(c.go, null)) c.go.name = value; else objectName = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, (Vector3?)position, rotation);
        }

        static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).go;
            GameObject copy = Host.Clone(source, position, rotation);
            if (original is GameObject)
            {
                return copy as T;
            }
            return copy.components[source.components.IndexOf(original as Component)] as T;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Host.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component).go;
            // Unity applies this only to a root object and warns otherwise, but this stub marks
            // the target's root as kept.
            go.transform.root.gameObject.kept = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            // Only components are searched, so asking for GameObject or another non-component type
            // gives an empty array here, unlike Unity.
            foreach (Component c in Host.LiveComponents())
            {
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                }
            }
            Object[] result = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(result);
            return result;
        }
    }
}
