// Replacement for SimpleJSON: JSONNode, JSONObject and JSONArray, written from how the game's scripts read and write JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// A JSON value. Reading a missing key or index gives an empty node (Count 0, "", 0, false);
    /// assigning into it or adding to it creates it in its parent.
    /// </summary>
    public abstract class JSONNode
    {
        public virtual JSONNode this[string key]
        {
            // Indexing a string, number, bool or null value by key gives an empty node here, where
            // SimpleJSON's base indexer gives null. Assigning through that node is dropped,
            // because this base setter does nothing.
            get { return new JSONLazy(this, key, -1); }
            set { }
        }

        public virtual JSONNode this[int index]
        {
            // By index it works the same way: on a plain value this gives an empty node, where
            // SimpleJSON's base indexer gives null.
            get { return new JSONLazy(this, null, index); }
            set { }
        }

        public virtual int Count { get { return 0; } }
        public virtual string Value { get { return string.Empty; } }

        public virtual void Add(string key, JSONNode value) { }
        public virtual void Add(JSONNode value) { }

        public virtual double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }

        public int AsInt { get { return (int)AsDouble; } }
        public float AsFloat { get { return (float)AsDouble; } }

        public virtual bool AsBool
        {
            get
            {
                bool b;
                // Text that bool.TryParse rejects, such as "yes", reads as false here. SimpleJSON
                // reads any non-empty text that fails bool.TryParse as true.
                return bool.TryParse(Value, out b) && b;
            }
        }

        internal abstract void Write(StringBuilder sb);

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
                return new JSONObject();
            var parser = new Parser(aJSON);
            var node = parser.ReadValue();
            parser.SkipSpace();
            if (parser.pos < aJSON.Length)
                throw new FormatException("JSON: unexpected text at " + parser.pos);
            return node;
        }

        public static implicit operator JSONNode(string s) { return new JSONValue(s); }
        public static implicit operator JSONNode(int i) { return new JSONValue((double)i); }
        /// <summary>
        /// Rounds the float through its shortest text first, so 0.1f is stored as 0.1. SimpleJSON
        /// widens the float directly and would store 0.10000000149011612.
        /// </summary>
        public static implicit operator JSONNode(float f) { return new JSONValue(double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)); }
        public static implicit operator JSONNode(bool b) { return new JSONValue(b); }

        public static implicit operator string(JSONNode n) { return ReferenceEquals(n, null) ? null : n.Value; }
        public static implicit operator int(JSONNode n) { return ReferenceEquals(n, null) ? 0 : n.AsInt; }
        public static implicit operator float(JSONNode n) { return ReferenceEquals(n, null) ? 0 : n.AsFloat; }
        public static implicit operator bool(JSONNode n) { return !ReferenceEquals(n, null) && n.AsBool; }

        /// <summary>
        /// Compares with a string, a number or a bool by value; a missing node and a JSON null equal
        /// null; another node only equals itself.
        /// </summary>
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
                return true;
            bool aNull = ReferenceEquals(a, null) || a is JSONLazy || (a is JSONValue && ((JSONValue)a).kind == JSONValue.Kind.Null);
            if (b == null)
                return aNull;
            if (aNull || b is JSONNode)
                return false;
            // SimpleJSON compares a node with anything but null by reference, so node == "abc" is
            // false there even when the text matches. Here the text, bool or number value is
            // compared.
            if (b is string)
                return a.Value == (string)b;
            if (b is bool)
                return a.AsBool == (bool)b;
            if (b is float)
                return a.AsFloat == (float)b;
            if (b is int || b is double)
                return a.AsDouble == Convert.ToDouble(b, CultureInfo.InvariantCulture);
            return false;
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
        public override int GetHashCode() { return base.GetHashCode(); }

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
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        class Parser
        {
            readonly string text;
            public int pos;

            public Parser(string text)
            {
                this.text = text;
            }

            public void SkipSpace()
            {
                while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                    pos++;
            }

            char Next()
            {
                SkipSpace();
                if (pos >= text.Length)
                    throw new FormatException("JSON: unexpected end");
                return text[pos];
            }

            void Expect(char c)
            {
                if (Next() != c)
                    throw new FormatException("JSON: expected '" + c + "' at " + pos);
                pos++;
            }

            public JSONNode ReadValue()
            {
                char c = Next();
                if (c == '{')
                {
                    pos++;
                    var obj = new JSONObject();
                    if (Next() == '}')
                    {
                        pos++;
                        return obj;
                    }
                    while (true)
                    {
                        Next();
                        string key = ReadString();
                        Expect(':');
                        obj[key] = ReadValue();
                        if (Next() == ',')
                        {
                            pos++;
                            continue;
                        }
                        Expect('}');
                        return obj;
                    }
                }
                if (c == '[')
                {
                    pos++;
                    var arr = new JSONArray();
                    if (Next() == ']')
                    {
                        pos++;
                        return arr;
                    }
                    while (true)
                    {
                        arr.Add(ReadValue());
                        if (Next() == ',')
                        {
                            pos++;
                            continue;
                        }
                        Expect(']');
                        return arr;
                    }
                }
                if (c == '"')
                    return new JSONValue(ReadString());
                if (Word("true"))
                    return new JSONValue(true);
                if (Word("false"))
                    return new JSONValue(false);
                if (Word("null"))
                    return new JSONValue((string)null);
                int start = pos;
                while (pos < text.Length && "+-0123456789.eE".IndexOf(text[pos]) >= 0)
                    pos++;
                double d;
                if (!double.TryParse(text.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    throw new FormatException("JSON: unexpected text at " + start);
                return new JSONValue(d);
            }

            bool Word(string w)
            {
                if (string.CompareOrdinal(text, pos, w, 0, w.Length) != 0)
                    return false;
                pos += w.Length;
                return true;
            }

            string ReadString()
            {
                if (text[pos] != '"')
                    throw new FormatException("JSON: expected a string at " + pos);
                pos++;
                var sb = new StringBuilder();
                while (true)
                {
                    if (pos >= text.Length)
                        throw new FormatException("JSON: unterminated string");
                    char c = text[pos++];
                    if (c == '"')
                        return sb.ToString();
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    char e = text[pos++];
                    switch (e)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u':
                            sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber));
                            pos += 4;
                            break;
                        default: sb.Append(e); break;
                    }
                }
            }
        }
    }

    public class JSONObject : JSONNode
    {
        readonly List<string> keys = new List<string>();
        readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode n;
                return items.TryGetValue(key, out n) ? n : new JSONLazy(this, key, -1);
            }
            set
            {
                if (!items.ContainsKey(key))
                    keys.Add(key);
                items[key] = value ?? new JSONValue((string)null);
            }
        }

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < keys.Count ? items[keys[index]] : new JSONLazy(this, null, index); }
        }

        public override int Count { get { return keys.Count; } }

        public override void Add(string key, JSONNode value)
        {
            // A null key makes the dictionary throw ArgumentNullException. SimpleJSON instead
            // stores the value under a generated unique key.
            this[key] = value;
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < keys.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                WriteString(sb, keys[i]);
                sb.Append(':');
                items[keys[i]].Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < list.Count ? list[index] : new JSONLazy(this, null, index); }
            set
            {
                if (index >= 0 && index < list.Count)
                    list[index] = value ?? new JSONValue((string)null);
                else
                    Add(value);
            }
        }

        public override int Count { get { return list.Count; } }

        public override void Add(JSONNode value)
        {
            list.Add(value ?? new JSONValue((string)null));
        }

        public override void Add(string key, JSONNode value)
        {
            Add(value);
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                list[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    /// <summary>
    /// A string, number, bool or null.
    /// </summary>
    sealed class JSONValue : JSONNode
    {
        internal enum Kind { String, Number, Bool, Null }

        internal readonly Kind kind;
        readonly string text;
        readonly double number;
        readonly bool flag;

        public JSONValue(string s)
        {
            kind = s == null ? Kind.Null : Kind.String;
            text = s;
        }

        public JSONValue(double d)
        {
            kind = Kind.Number;
            number = d;
        }

        public JSONValue(bool b)
        {
            kind = Kind.Bool;
            flag = b;
        }

        public override string Value
        {
            get
            {
                switch (kind)
                {
                    case Kind.String: return text;
                    case Kind.Number: return number.ToString("R", CultureInfo.InvariantCulture);
                    case Kind.Bool: return flag ? "true" : "false";
                    // A JSON null reads as "" here, so converting it to string gives "".
                    // SimpleJSON's null node gives the text "null".
                    default: return string.Empty;
                }
            }
        }

        public override double AsDouble
        {
            get
            {
                if (kind == Kind.Number)
                    return number;
                if (kind == Kind.Bool)
                    return flag ? 1 : 0;
                return base.AsDouble;
            }
        }

        public override bool AsBool
        {
            get
            {
                if (kind == Kind.Bool)
                    return flag;
                if (kind == Kind.Number)
                    return number != 0;
                return base.AsBool;
            }
        }

        internal override void Write(StringBuilder sb)
        {
            if (kind == Kind.String)
                WriteString(sb, text);
            else if (kind == Kind.Null)
                sb.Append("null");
            else
                sb.Append(Value);
        }
    }

    /// <summary>
    /// A missing key or index. It reads as empty; the first assignment or Add turns it into an
    /// object or array stored in its parent (which may itself be missing).
    /// </summary>
    sealed class JSONLazy : JSONNode
    {
        readonly JSONNode parent;
        readonly string key;
        readonly int index;
        JSONNode made;

        public JSONLazy(JSONNode parent, string key, int index)
        {
            this.parent = parent;
            this.key = key;
            this.index = index;
        }

        JSONNode Make(JSONNode node)
        {
            if (made is null)
            {
                made = node;
                if (key != null)
                    parent[key] = node;
                else
                    parent[index] = node;
            }
            return made;
        }

        public override JSONNode this[string k]
        {
            get { return !(made is null) ? made[k] : new JSONLazy(this, k, -1); }
            set { Make(new JSONObject())[k] = value; }
        }

        public override JSONNode this[int i]
        {
            get { return !(made is null) ? made[i] : new JSONLazy(this, null, i); }
            set { Make(new JSONArray())[i] = value; }
        }

        public override int Count { get { return !(made is null) ? made.Count : 0; } }

        public override void Add(string k, JSONNode value)
        {
            Make(new JSONObject()).Add(k, value);
        }

        public override void Add(JSONNode value)
        {
            Make(new JSONArray()).Add(value);
        }

        internal override void Write(StringBuilder sb)
        {
            if (!(made is null))
                made.Write(sb);
        }
    }
}
