// Stand-in for Unity's JsonUtility: public and [SerializeField] fields (not properties), arrays, List<T>,
// nested [Serializable] classes, enums as numbers; missing members keep their defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Maps JSON to objects by reflection over the fields that Fields selects, base class first and
    /// cached per type. FromJson builds the target with New, and Overwrite sets only the fields the
    /// document names. Read converts each value by its field type and recurses into lists, arrays
    /// and IsData classes. ToJson walks the same fields, skipping types it cannot write and data
    /// classes nested past depth 7. It writes null strings as empty strings and null data objects
    /// as fresh instances.
    /// </summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            object target = New(typeof(T));
            using (JsonDocument doc = JsonDocument.Parse(json)) Overwrite(doc.RootElement, target);
            return (T)target;
        }

        internal static void FromJsonOverwrite(string json, object target)
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) Overwrite(doc.RootElement, target);
        }

        public static string ToJson(object obj)
        {
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        // A new instance as Unity's serializer makes it: the parameterless constructor when there is one.
        internal static object New(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // The fields Unity serializes, base class first, without the engine's own (for components).
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !(typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly); t = t.BaseType)
                list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))));
            return s_Fields[type] = list.ToArray();
        }

        internal static bool IsData(Type t) =>
            !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && !t.IsInterface && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) &&
            (t.IsValueType ? t.Assembly != typeof(object).Assembly : t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !t.IsGenericTypeDefinition);

        internal static Type ListElement(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static void Overwrite(JsonElement e, object target)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in Fields(target.GetType()))
                if (e.TryGetProperty(f.Name, out JsonElement v))
                    f.SetValue(target, Read(v, f.FieldType, f.GetValue(target)));
        }

        internal static object Read(JsonElement e, Type t, object existing)
        {
            if (e.ValueKind == JsonValueKind.Null) return t == typeof(string) ? null : existing;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : e.GetBoolean();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive)
                return e.ValueKind == JsonValueKind.String ? Convert.ChangeType(e.GetString(), t, System.Globalization.CultureInfo.InvariantCulture)
                    : e.TryGetInt64(out long l) ? Convert.ChangeType(l, t) : Convert.ChangeType(e.GetDouble(), t);
            Type elem = ListElement(t);
            if (elem != null)
            {
                if (e.ValueKind != JsonValueKind.Array) return existing;
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
                foreach (JsonElement x in e.EnumerateArray()) list.Add(Read(x, elem, elem.IsValueType ? Activator.CreateInstance(elem) : null));
                if (!t.IsArray) return list;
                Array a = Array.CreateInstance(elem, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            if (!IsData(t)) return existing;
            object obj = existing ?? New(t);
            Overwrite(e, obj);
            return obj;
        }

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                Type t = f.FieldType;
                if (!IsData(t) && ListElement(t) == null && !t.IsPrimitive && !t.IsEnum && t != typeof(string)) continue;
                if (depth > 7 && IsData(t)) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), t, depth);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            Type elem = ListElement(t);
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (elem != null)
            {
                w.WriteStartArray();
                if (v != null)
                    foreach (object x in (IEnumerable)v)
                        if (IsData(elem) || elem.IsPrimitive || elem.IsEnum || elem == typeof(string)) WriteValue(w, x, elem, depth + 1);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? New(t), depth + 1);
        }
    }
}
