// What the Unity editor's inspector does for a scene: sets a script's serialised (also private) fields by name,
// and makes child objects.
using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class Inspector
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Sets a field (or settable property) by name on the object or its base classes; throws when there is none.</summary>
        public static T Set<T>(this T target, string member, object value) where T : class
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(member, Any);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return target;
                }
                var property = type.GetProperty(member, Any);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, value);
                    return target;
                }
            }
            throw new MissingMemberException(target.GetType().Name, member);
        }

        /// <summary>Reads a field or property by name, any access.</summary>
        public static object Get(this object target, string member)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(member, Any);
                if (field != null) return field.GetValue(target);
                var property = type.GetProperty(member, Any);
                if (property != null) return property.GetValue(target);
            }
            throw new MissingMemberException(target.GetType().Name, member);
        }

        /// <summary>A new child object with the given components.</summary>
        public static GameObject Child(this GameObject parent, string name, params Type[] components)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            foreach (var type in components) child.AddComponent(type);
            return child;
        }

        /// <summary>A new child object holding one component, returned.</summary>
        public static T Child<T>(this GameObject parent, string name) where T : Component =>
            parent.Child(name, typeof(T)).GetComponent<T>();
    }
}
