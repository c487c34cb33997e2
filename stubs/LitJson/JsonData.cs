// Stand-in for LitJson (JsonData, JsonMapper, JsonType): the parsing and writing are Newtonsoft.Json's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    public class JsonData : IList, IOrderedDictionary, IEquatable<JsonData>
    {
        JsonType type;
        object value;
        List<JsonData> list;
        OrderedDictionary dict;

        public JsonData() { }
        public JsonData(bool b) { type = JsonType.Boolean; value = b; }
        public JsonData(int i) { type = JsonType.Int; value = i; }
        public JsonData(long l) { type = JsonType.Long; value = l; }
        public JsonData(double d) { type = JsonType.Double; value = d; }
        public JsonData(string s) { type = JsonType.String; value = s; }
        public JsonData(object o)
        {
            switch (o)
            {
                case bool b: type = JsonType.Boolean; value = b; break;
                case int i: type = JsonType.Int; value = i; break;
                case long l: type = JsonType.Long; value = l; break;
                case double d: type = JsonType.Double; value = d; break;
                case float f: type = JsonType.Double; value = (double)f; break;
                case string s: type = JsonType.String; value = s; break;
                default: throw new ArgumentException("Unable to wrap the given object with JsonData");
            }
        }

        public static implicit operator JsonData(bool b) { return new JsonData(b); }
        public static implicit operator JsonData(int i) { return new JsonData(i); }
        public static implicit operator JsonData(long l) { return new JsonData(l); }
        public static implicit operator JsonData(double d) { return new JsonData(d); }
        public static implicit operator JsonData(string s) { return new JsonData(s); }

        public static explicit operator bool(JsonData d) { return d.Get<bool>(JsonType.Boolean); }
        public static explicit operator int(JsonData d) { return d.Get<int>(JsonType.Int); }
        public static explicit operator long(JsonData d)
        {
            if (d.type == JsonType.Int) return (int)d.value;
            return d.Get<long>(JsonType.Long);
        }
        public static explicit operator double(JsonData d)
        {
            if (d.type == JsonType.Int) return (int)d.value;
            if (d.type == JsonType.Long) return (long)d.value;
            return d.Get<double>(JsonType.Double);
        }
        public static explicit operator string(JsonData d) { return d == null ? null : d.Get<string>(JsonType.String); }
        T Get<T>(JsonType want)
        {
            if (type != want) throw new InvalidCastException("Instance of JsonData doesn't hold a " + want);
            return (T)value;
        }

        public bool IsArray { get { return type == JsonType.Array; } }
        public bool IsObject { get { return type == JsonType.Object; } }
        public bool IsString { get { return type == JsonType.String; } }
        public bool IsInt { get { return type == JsonType.Int; } }
        public bool IsLong { get { return type == JsonType.Long; } }
        public bool IsDouble { get { return type == JsonType.Double; } }
        public bool IsBoolean { get { return type == JsonType.Boolean; } }
        public JsonType GetJsonType() { return type; }
        public void SetJsonType(JsonType t)
        {
            if (type == t) return;
            type = t;
            list = null; dict = null; value = null;
            if (t == JsonType.Array) list = new List<JsonData>();
            if (t == JsonType.Object) dict = new OrderedDictionary();
        }

        OrderedDictionary Dict()
        {
            if (type == JsonType.Object) return dict;
            if (type != JsonType.None) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            SetJsonType(JsonType.Object);
            return dict;
        }
        List<JsonData> List()
        {
            if (type == JsonType.Array) return list;
            if (type != JsonType.None) throw new InvalidOperationException("Instance of JsonData is not a list");
            SetJsonType(JsonType.Array);
            return list;
        }

        /// <summary>
        /// Count gives 0 for a scalar or an uninitialised value. LitJson throws
        /// InvalidOperationException for anything that is not an array or an object.
        /// </summary>
        public int Count { get { return type == JsonType.Array ? list.Count : type == JsonType.Object ? dict.Count : 0; } }
        public ICollection<string> Keys { get { return Dict().Keys.Cast<string>().ToList(); } }
        public bool ContainsKey(string key) { return Dict().Contains(key); }

        public JsonData this[string prop]
        {
            get
            {
                var d = Dict();
                if (!d.Contains(prop)) throw new KeyNotFoundException("The given key '" + prop + "' was not present in the dictionary.");
                return (JsonData)d[prop];
            }
            set { Dict()[prop] = value; }
        }
        public JsonData this[int index]
        {
            get { return type == JsonType.Object ? (JsonData)dict[index] : List()[index]; }
            set { if (type == JsonType.Object) dict[index] = value; else List()[index] = value; }
        }

        public int Add(object v)
        {
            List().Add(Wrap(v));
            return list.Count - 1;
        }
        public void Clear() { if (type == JsonType.Array) list.Clear(); else if (type == JsonType.Object) dict.Clear(); }
        public bool Remove(object obj)
        {
            if (type == JsonType.Object && obj is string k && dict.Contains(k)) { dict.Remove(k); return true; }
            return type == JsonType.Array && list.Remove(Wrap(obj));
        }
        static JsonData Wrap(object v) { return v == null ? null : v as JsonData ?? new JsonData(v); }

        public string ToJson() { return ToToken(this).ToString(Formatting.None); }
        public override string ToString()
        {
            switch (type)
            {
                case JsonType.Array: return "JsonData array";
                case JsonType.Object: return "JsonData object";
                case JsonType.None: return "Uninitialized JsonData";
                case JsonType.Double: return ((double)value).ToString(CultureInfo.InvariantCulture);
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
        public bool Equals(JsonData x)
        {
            if (x == null || x.type != type) return false;
            if (type == JsonType.Array || type == JsonType.Object) return ReferenceEquals(this, x);
            return Equals(value, x.value);
        }

        internal static JsonData FromToken(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    var o = new JsonData();
                    o.SetJsonType(JsonType.Object);
                    foreach (var p in ((JObject)t).Properties()) o.dict[p.Name] = FromToken(p.Value);
                    return o;
                case JTokenType.Array:
                    var a = new JsonData();
                    a.SetJsonType(JsonType.Array);
                    foreach (var i in (JArray)t) a.list.Add(FromToken(i));
                    return a;
                case JTokenType.Integer:
                    var n = ((JValue)t).Value;
                    long l = n is System.Numerics.BigInteger big ? (long)big : Convert.ToInt64(n);
                    return l >= int.MinValue && l <= int.MaxValue ? new JsonData((int)l) : new JsonData(l);
                case JTokenType.Float: return new JsonData(t.Value<double>());
                case JTokenType.Boolean: return new JsonData(t.Value<bool>());
                case JTokenType.Null: return null;
                default: return new JsonData(t.ToString());
            }
        }
        internal static JToken ToToken(JsonData d)
        {
            if (d == null) return JValue.CreateNull();
            switch (d.type)
            {
                case JsonType.Object:
                    var o = new JObject();
                    foreach (DictionaryEntry e in d.dict) o[(string)e.Key] = ToToken((JsonData)e.Value);
                    return o;
                case JsonType.Array: return new JArray(d.list.Select(ToToken));
                case JsonType.None: return JValue.CreateNull();
                default: return new JValue(d.value);
            }
        }

        // ---- the collection interfaces, as LitJson has them
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
        void ICollection.CopyTo(Array array, int index)
        {
            if (type == JsonType.Object) dict.Values.CopyTo(array, index); else ((ICollection)List()).CopyTo(array, index);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return type == JsonType.Object ? (IEnumerator)dict.GetEnumerator() : List().GetEnumerator();
        }
        bool IList.IsFixedSize { get { return false; } }
        bool IList.IsReadOnly { get { return false; } }
        object IList.this[int index] { get { return this[index]; } set { this[index] = Wrap(value); } }
        int IList.Add(object v) { return Add(v); }
        bool IList.Contains(object v) { return List().Contains(Wrap(v)); }
        int IList.IndexOf(object v) { return List().IndexOf(Wrap(v)); }
        void IList.Insert(int i, object v) { List().Insert(i, Wrap(v)); }
        void IList.Remove(object v) { List().Remove(Wrap(v)); }
        void IList.RemoveAt(int i) { if (type == JsonType.Object) dict.RemoveAt(i); else List().RemoveAt(i); }
        bool IDictionary.IsFixedSize { get { return false; } }
        bool IDictionary.IsReadOnly { get { return false; } }
        ICollection IDictionary.Keys { get { return Dict().Keys; } }
        ICollection IDictionary.Values { get { return Dict().Values; } }
        object IDictionary.this[object key] { get { return Dict()[key]; } set { Dict()[key] = Wrap(value); } }
        void IDictionary.Add(object key, object v) { Dict().Add(key, Wrap(v)); }
        bool IDictionary.Contains(object key) { return Dict().Contains(key); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return Dict().GetEnumerator(); }
        void IDictionary.Remove(object key) { Dict().Remove(key); }
        IDictionaryEnumerator IOrderedDictionary.GetEnumerator() { return Dict().GetEnumerator(); }
        void IOrderedDictionary.Insert(int i, object key, object v) { Dict().Insert(i, key, Wrap(v)); }
        void IOrderedDictionary.RemoveAt(int i) { Dict().RemoveAt(i); }
        object IOrderedDictionary.this[int i] { get { return Dict()[i]; } set { Dict()[i] = Wrap(value); } }
    }

    public class JsonException : Exception
    {
        public JsonException(string message, Exception inner) : base(message, inner) { }
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            try
            {
                using (var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None })
                    return JsonData.FromToken(JToken.ReadFrom(reader));
            }
            catch (JsonReaderException e) { throw new JsonException("Invalid JSON: " + e.Message, e); }
        }
        /// <summary>
        /// Reading into a type follows Newtonsoft's mapping, which for instance matches property
        /// names without regard to case. Its exceptions pass through as they are, where LitJson
        /// throws its own JsonException.
        /// </summary>
        public static T ToObject<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
        public static string ToJson(object obj)
        {
            if (obj is JsonData d) return d.ToJson();
            return JsonConvert.SerializeObject(obj);
        }
    }
}
