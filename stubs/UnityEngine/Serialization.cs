// Stand-in for the Unity engine (UnityEngine): Unity's serialization rules (public fields and
// [SerializeField] ones, [Serializable] classes, lists and arrays), shared by Instantiate's copy,
// the JSON prefabs and assets of Resources, and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (IsSerializable(f.FieldType)) list.Add(f);
                }
            return fieldCache[type] = list.ToArray();
        }

        internal static FieldInfo Field(Type type, string name) => Fields(type).FirstOrDefault(f => f.Name == name);

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericTypeDefinition || t.IsInterface || t.IsAbstract) return false;
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            if (t.IsGenericType && !t.IsValueType) return false;
            return t.IsSerializable || t.GetCustomAttribute<SerializeField>() != null;
        }

        // ---- copying (Instantiate) ----

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            // A null field of a [Serializable] class stays null in this stub. Unity cannot hold
            // null there, so it gives the copy a new default instance of the class.
            if (value == null || type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType) return value;
            if (value is Object o) return map != null && map.TryGetValue(o, out Object copy) ? copy : o;
            // In this stub, values nested deeper than 7 levels come back as null. Unity's
            // serialization depth limit is 10.
            if (depth > 7) return null;
            if (type.IsArray)
            {
                var src = (Array)value;
                Array arr = Array.CreateInstance(type.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) arr.SetValue(CopyValue(src.GetValue(i), type.GetElementType(), map, depth + 1), i);
                return arr;
            }
            if (value is IList list && type.IsGenericType)
            {
                Type item = type.GetGenericArguments()[0];
                var result = (IList)Activator.CreateInstance(type);
                foreach (object v in list) result.Add(CopyValue(v, item, map, depth + 1));
                return result;
            }
            object obj = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, obj, map, depth + 1);
            return obj;
        }

        // ---- reading JSON (prefabs, assets, JsonUtility) ----

        /// <summary>Sets the fields named in a JSON object; an object reference is resolved by resolveRef.</summary>
        internal static void ReadFields(object target, JsonElement json, Func<string, Type, Object> resolveRef, int depth = 0, string skip = null)
        {
            foreach (JsonProperty p in json.EnumerateObject())
            {
                if (p.Name == skip) continue;
                FieldInfo f = Field(target.GetType(), p.Name) ?? Field(target.GetType(), "m_" + char.ToUpperInvariant(p.Name[0]) + p.Name.Substring(1));
                if (f != null) f.SetValue(target, ReadValue(p.Value, f.FieldType, resolveRef, depth));
                else if (skip != null) Debug.LogError("no serialized field " + p.Name + " on " + target.GetType().Name);
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        internal static object ReadValue(JsonElement v, Type type, Func<string, Type, Object> resolveRef, int depth = 0)
        {
            if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type == typeof(bool)) return v.ValueKind == JsonValueKind.Number ? v.GetInt32() != 0 : v.GetBoolean();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText(), type, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(type))
                return v.ValueKind == JsonValueKind.String && resolveRef != null ? resolveRef(v.GetString(), type) : null;
            if (type == typeof(Color) && v.ValueKind == JsonValueKind.String) return ParseColor(v.GetString());
            if (type.IsValueType && v.ValueKind == JsonValueKind.Array)
            {
                float[] n = v.EnumerateArray().Select(e => e.GetSingle()).ToArray();
                float At(int i) => i < n.Length ? n[i] : 0;
                if (type == typeof(Vector2)) return new Vector2(At(0), At(1));
                if (type == typeof(Vector3)) return new Vector3(At(0), At(1), At(2));
                if (type == typeof(Color)) return new Color(At(0), At(1), At(2), n.Length > 3 ? n[3] : 1);
                if (type == typeof(Rect)) return new Rect(At(0), At(1), At(2), At(3));
                if (type == typeof(Quaternion)) return Quaternion.Euler(At(0), At(1), At(2));
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var values = v.EnumerateArray().Select(e => ReadValue(e, item, resolveRef, depth + 1)).ToList();
                if (type.IsArray)
                {
                    Array arr = Array.CreateInstance(item, values.Count);
                    for (int i = 0; i < values.Count; i++) arr.SetValue(values[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object o in values) list.Add(o);
                return list;
            }
            if (v.ValueKind != JsonValueKind.Object || depth > 7) return type.IsValueType ? Activator.CreateInstance(type) : null;
            object obj = Activator.CreateInstance(type, true);
            ReadFields(obj, v, resolveRef, depth + 1);
            return obj;
        }

        internal static Color ParseColor(string s)
        {
            s = s.TrimStart('#');
            float Part(int i) => i * 2 + 2 <= s.Length ? int.Parse(s.Substring(i * 2, 2), NumberStyles.HexNumber) / 255f : 1;
            return new Color(Part(0), Part(1), Part(2), Part(3));
        }

        // ---- writing JSON (JsonUtility.ToJson) ----

        internal static void Write(StringBuilder sb, object value, Type type)
        {
            if (value == null) { sb.Append(type == typeof(string) ? "\"\"" : "null"); return; }
            switch (value)
            {
                case string s: sb.Append(JsonSerializer.Serialize(s)); return;
                case bool b: sb.Append(b ? "true" : "false"); return;
                case Enum e: sb.Append(Convert.ToInt64(e)); return;
                case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); return;
                case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); return;
                case Object o: sb.Append("{\"instanceID\":").Append(o.GetInstanceID()).Append('}'); return;
            }
            if (type.IsPrimitive) { sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture)); return; }
            if (value is IList list)
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                sb.Append('[');
                for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); Write(sb, list[i], item); }
                sb.Append(']');
                return;
            }
            (value as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            IEnumerable<FieldInfo> fields = type.IsValueType && type.Namespace == "UnityEngine"
                ? type.GetFields(BindingFlags.Instance | BindingFlags.Public)
                : Fields(value.GetType());
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in fields)
            {
                if (!first) sb.Append(',');
                first = false;
                sb.Append('"').Append(f.Name).Append("\":");
                Write(sb, f.GetValue(value), f.FieldType);
            }
            sb.Append('}');
        }
    }
}
