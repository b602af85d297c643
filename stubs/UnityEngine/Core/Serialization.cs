// Stand-in for the Unity engine's serialisation: serialised fields are never null after creation, and
// Instantiate copies them (deep for lists, arrays and [Serializable] classes, references into the cloned
// hierarchy pointed at the clones). Stand-in components copy all their state, as built-in components do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Assembly StubAssembly = typeof(Serialization).Assembly;
        static readonly Type[] CoreBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        static bool IsStub(Type type) => type.Assembly == StubAssembly;

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && !CoreBases.Contains(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
            && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.FieldType.IsInterface
            && !(f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>));

        static bool IsSerializableClass(Type type) =>
            type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && type != typeof(string)
            && !typeof(Delegate).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null;

        /// <summary>Gives null serialised fields the values Unity gives them.</summary>
        internal static void FillFields(object target, int depth = 0)
        {
            // Nested serialisable classes are filled only to eight levels here, depths 0 to 7.
            // Unity's own serialisation depth limit is ten.
            if (depth > 7) return;
            foreach (var f in Fields(target.GetType()).Where(IsSerialized))
            {
                var current = f.GetValue(target);
                if (current != null)
                {
                    if (IsSerializableClass(current.GetType())) FillFields(current, depth + 1);
                    continue;
                }
                var type = f.FieldType;
                object value = null;
                if (type == typeof(string)) value = "";
                else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(type);
                else if (IsSerializableClass(type))
                {
                    value = Activator.CreateInstance(type);
                    FillFields(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        /// <summary>Copies a component's state onto its clone.</summary>
        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            var all = IsStub(from.GetType());
            foreach (var f in Fields(from.GetType()))
            {
                if (f.IsLiteral || (f.IsInitOnly && !all) || (!all && !IsSerialized(f))) continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Delegate d:
                    return Delegate.Combine(d.GetInvocationList().Select(part =>
                        part.Target is Object target && map.TryGetValue(target, out var clone)
                            ? Delegate.CreateDelegate(part.GetType(), clone, part.Method)
                            : part).ToArray());
            }
            var type = value.GetType();
            if (type.IsValueType) return value;
            // Here a plain serialisable object that several fields share, or that refers back to
            // itself, stays shared in the copy. Unity serialises such objects inline, so after
            // Instantiate the fields that shared one object hold separate copies.
            if (map.TryGetValue(value, out var done)) return done;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (var i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(HashSet<>)))
            {
                var copy = Activator.CreateInstance(type);
                map[value] = copy;
                var add = type.GetMethod("Add");
                foreach (var item in (IEnumerable)value) add.Invoke(copy, new[] { CopyValue(item, map) });
                return copy;
            }
            if (value is IDictionary dictionary && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (DictionaryEntry e in dictionary) copy[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return copy;
            }
            if (IsStub(type) || IsSerializableClass(type))
            {
                var copy = RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                // This copies every field of a nested serialisable class, private and
                // [NonSerialized] ones included. Unity's Instantiate carries over only the
                // serialised fields.
                foreach (var f in AllFields(type)) f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            return value;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        /// <summary>Instantiate of an asset that is not a GameObject (a ScriptableObject, a material).</summary>
        internal static Object CloneAsset(Object original)
        {
            var type = original.GetType();
            var copy = (Object)RuntimeHelpers.GetUninitializedObject(type);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
            foreach (var f in AllFields(type))
            {
                if (f.DeclaringType == typeof(Object)) continue;
                f.SetValue(copy, CopyValue(f.GetValue(original), map));
            }
            copy._instanceId = ++Object._nextId;
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
