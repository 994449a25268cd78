// Stand-in for Unity's JsonUtility (Unity's rules: public and [SerializeField] fields of [Serializable] types,
// arrays and List<T>, enums as numbers, no properties or dictionaries, ISerializationCallbackReceiver) and
// PlayerPrefs (kept in playerprefs.json in Application.persistentDataPath, written on every change).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = Activator.CreateInstance(type, true);
            Apply(target, Parse(json) as Dictionary<string, object>);
            return target;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            Apply(objectToOverwrite, Parse(json) as Dictionary<string, object>);
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            return !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return t != typeof(IntPtr);
            Type elem = ElementType(t);
            if (elem != null) return ElementType(elem) == null && IsSerializableType(elem);
            if (t.IsAbstract || t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : typeof(void);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        /// Serialized fields, base classes first, stopping at the engine's own Object classes.
        static List<FieldInfo> Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object)
                && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerializedField(f) && IsSerializableType(f.FieldType)) list.Add(f);
            fieldCache[type] = list;
            return list;
        }

        // ---- writing ----
        static void WriteObject(StringBuilder sb, object obj, bool pretty, int depth)
        {
            if (obj is ISerializationCallbackReceiver r) r.OnBeforeSerialize();
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                NewLine(sb, pretty, depth + 1);
                WriteString(sb, f.Name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, depth + 1);
            }
            if (!first) NewLine(sb, pretty, depth);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int depth)
        {
            if (t == typeof(string)) WriteString(sb, (string)v ?? "");
            else if (t == typeof(bool)) sb.Append((bool)v ? "true" : "false");
            else if (t == typeof(float) || t == typeof(double))
            {
                double d = Convert.ToDouble(v, Inv);
                string s = t == typeof(float) ? ((float)v).ToString("R", Inv) : d.ToString("R", Inv);
                sb.Append(s);
                if (Math.Floor(d) == d && !double.IsInfinity(d) && !s.Contains("E")) sb.Append(".0");
            }
            else if (t.IsEnum) sb.Append(Convert.ToInt64(v, Inv).ToString(Inv));
            else if (t == typeof(char)) sb.Append(((int)(char)v).ToString(Inv));
            else if (t.IsPrimitive) sb.Append(Convert.ToString(v, Inv));
            else if (typeof(Object).IsAssignableFrom(t))
                sb.Append("{\"instanceID\":").Append(v is Object o && o ? o.GetInstanceID() : 0).Append('}');
            else if (ElementType(t) is Type elem)
            {
                sb.Append('[');
                int n = 0;
                if (v != null)
                    foreach (object item in (IEnumerable)v)
                    {
                        if (n++ > 0) sb.Append(',');
                        NewLine(sb, pretty, depth + 1);
                        WriteValue(sb, item, elem, pretty, depth + 1);
                    }
                if (n > 0) NewLine(sb, pretty, depth);
                sb.Append(']');
            }
            else WriteObject(sb, v ?? Activator.CreateInstance(t, true), pretty, depth);
        }

        static void NewLine(StringBuilder sb, bool pretty, int depth)
        {
            if (pretty) sb.Append('\n').Append(' ', depth * 4);
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // ---- reading ----
        static void Apply(object target, Dictionary<string, object> node)
        {
            if (node == null) throw new ArgumentException("JSON parse error: the root must be an object.");
            foreach (FieldInfo f in Fields(target.GetType()))
                if (node.TryGetValue(f.Name, out object v))
                    f.SetValue(target, ConvertTo(v, f.FieldType, f.GetValue(target)));
            if (target is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
        }

        sealed class Num { internal string raw; }

        static object ConvertTo(object v, Type t, object existing)
        {
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : (t == typeof(string) ? null : existing);
            string raw = v is Num n ? n.raw : v as string;
            if (t == typeof(string)) return raw ?? v.ToString();
            if (t == typeof(bool)) return v is bool b ? b : raw != null && raw != "0" && raw != "false";
            if (t.IsEnum)
                return long.TryParse(raw, NumberStyles.Integer, Inv, out long e) ? Enum.ToObject(t, e) : Enum.Parse(t, raw);
            if (t == typeof(float)) return float.Parse(raw, Inv);
            if (t == typeof(double)) return double.Parse(raw, Inv);
            if (t == typeof(char)) return (char)int.Parse(raw, Inv);
            if (t.IsPrimitive)
            {
                if (t == typeof(ulong)) return ulong.Parse(raw, Inv);
                long l = long.TryParse(raw, NumberStyles.Integer, Inv, out long parsed) ? parsed : (long)double.Parse(raw, Inv);
                return Convert.ChangeType(l, t, Inv);
            }
            if (ElementType(t) is Type elem)
            {
                var items = v as List<object> ?? new List<object>();
                if (t.IsArray)
                {
                    Array arr = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(ConvertTo(items[i], elem, null), i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in items) list.Add(ConvertTo(item, elem, null));
                return list;
            }
            object target = existing ?? Activator.CreateInstance(t, true);
            if (v is Dictionary<string, object> obj) Apply(target, obj);
            return target;
        }

        /// Parses JSON into Dictionary/List/string/bool/null, numbers kept as their text.
        internal static object Parse(string json)
        {
            int i = 0;
            return ParseValue(json, ref i);
        }

        static void SkipWs(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

        static object ParseValue(string s, ref int i)
        {
            SkipWs(s, ref i);
            if (i >= s.Length) throw new ArgumentException("JSON parse error: unexpected end.");
            char c = s[i];
            if (c == '{')
            {
                var d = new Dictionary<string, object>();
                i++;
                SkipWs(s, ref i);
                if (s[i] == '}') { i++; return d; }
                while (true)
                {
                    SkipWs(s, ref i);
                    string key = ParseString(s, ref i);
                    SkipWs(s, ref i);
                    Expect(s, ref i, ':');
                    d[key] = ParseValue(s, ref i);
                    SkipWs(s, ref i);
                    if (s[i] == ',') { i++; continue; }
                    Expect(s, ref i, '}');
                    return d;
                }
            }
            if (c == '[')
            {
                var list = new List<object>();
                i++;
                SkipWs(s, ref i);
                if (s[i] == ']') { i++; return list; }
                while (true)
                {
                    list.Add(ParseValue(s, ref i));
                    SkipWs(s, ref i);
                    if (s[i] == ',') { i++; continue; }
                    Expect(s, ref i, ']');
                    return list;
                }
            }
            if (c == '"') return ParseString(s, ref i);
            int start = i;
            while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0) i++;
            string word = s.Substring(start, i - start);
            if (word == "true") return true;
            if (word == "false") return false;
            if (word == "null") return null;
            if (word.Length == 0) throw new ArgumentException("JSON parse error at " + start + ".");
            return new Num { raw = word };
        }

        static void Expect(string s, ref int i, char c)
        {
            if (i >= s.Length || s[i] != c) throw new ArgumentException("JSON parse error: expected '" + c + "' at " + i + ".");
            i++;
        }

        static string ParseString(string s, ref int i)
        {
            Expect(s, ref i, '"');
            var sb = new StringBuilder();
            while (s[i] != '"')
            {
                char c = s[i++];
                if (c != '\\') { sb.Append(c); continue; }
                char e = s[i++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u': sb.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
                    default: sb.Append(e); break;
                }
            }
            i++;
            return sb.ToString();
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;

        /// <summary>
        /// Unity keeps these values in a platform store, such as the Windows registry or a macOS
        /// plist file, not in a JSON file.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        internal static void Reload() { data = null; }

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath) && JsonUtility.Parse(File.ReadAllText(FilePath)) is Dictionary<string, object> saved)
                    foreach (var pair in saved)
                    {
                        var entry = (List<object>)pair.Value;
                        string kind = (string)entry[0], text = (string)entry[1];
                        data[pair.Key] = kind == "i" ? int.Parse(text, CultureInfo.InvariantCulture) : (object)text;
                    }
                return data;
            }
        }

        /// <summary>
        /// Each set rewrites the whole file at once, while Unity holds changes in memory and writes
        /// them to disk on Save or when the application quits.
        /// </summary>
        static void Set(string key, object value) { Data[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) { return Data.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }

        public static void Save()
        {
            var sb = new StringBuilder("{");
            foreach (var pair in Data)
            {
                if (sb.Length > 1) sb.Append(',');
                sb.Append('\n');
                JsonUtility.WriteString(sb, pair.Key);
                string kind = pair.Value is int ? "i" : "s";
                string text = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(":[\"").Append(kind).Append("\",");
                JsonUtility.WriteString(sb, text);
                sb.Append(']');
            }
            sb.Append("\n}");
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, sb.ToString());
            File.Move(tmp, FilePath, true);
        }
    }
}
