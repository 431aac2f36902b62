// Stand-in for the SimpleJSON library: a mutable JSON tree (objects, arrays, strings, numbers, booleans, null)
// where indexing creates what it reaches, and ToString() gives compact JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        enum Kind { Null, String, Number, Bool, Object, Array }

        Kind kind;
        string text;                     // string value, or the invariant text of a number
        bool flag;
        List<KeyValuePair<string, JSONNode>> members;
        List<JSONNode> items;

        public JSONNode() { }

        private protected JSONNode(bool isObject) { if (isObject) BecomeObject(); }

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        void BecomeObject()
        {
            if (kind == Kind.Object) return;
            if (kind != Kind.Null) throw new InvalidOperationException("JSON " + kind + " cannot be indexed by key");
            kind = Kind.Object;
            members = new List<KeyValuePair<string, JSONNode>>();
        }

        void BecomeArray()
        {
            if (kind == Kind.Array) return;
            if (kind != Kind.Null) throw new InvalidOperationException("JSON " + kind + " cannot be indexed by number");
            kind = Kind.Array;
            items = new List<JSONNode>();
        }

        void SetScalar(Kind k, string t, bool f)
        {
            kind = k; text = t; flag = f; members = null; items = null;
        }

        int IndexOf(string key)
        {
            for (int i = 0; i < members.Count; i++)
                if (members[i].Key == key) return i;
            return -1;
        }

        public JSONNode this[string key]
        {
            get
            {
                if (key == null) throw new ArgumentNullException(nameof(key));
                BecomeObject();
                int i = IndexOf(key);
                if (i >= 0) return members[i].Value;
                var node = new JSONNode();
                members.Add(new KeyValuePair<string, JSONNode>(key, node));
                return node;
            }
            set
            {
                if (key == null) throw new ArgumentNullException(nameof(key));
                BecomeObject();
                var entry = new KeyValuePair<string, JSONNode>(key, value ?? new JSONNode());
                int i = IndexOf(key);
                if (i >= 0) members[i] = entry; else members.Add(entry);
            }
        }

        public JSONNode this[int index]
        {
            get
            {
                Reach(index);
                return items[index];
            }
            set
            {
                Reach(index);
                items[index] = value ?? new JSONNode();
            }
        }

        void Reach(int index)
        {
            if (index < 0) throw new ArgumentOutOfRangeException(nameof(index));
            BecomeArray();
            while (items.Count <= index) items.Add(new JSONNode());
        }

        public string Value
        {
            get
            {
                switch (kind)
                {
                    case Kind.String:
                    case Kind.Number: return text;
                    case Kind.Bool: return flag ? "true" : "false";
                    case Kind.Null: return "";
                    default: return ToString();
                }
            }
            set
            {
                if (value == null) SetScalar(Kind.Null, null, false);
                else SetScalar(Kind.String, value, false);
            }
        }

        public int AsInt
        {
            get
            {
                if (kind == Kind.Bool) return flag ? 1 : 0;
                if (int.TryParse(Value, NumberStyles.Integer, Inv, out int i)) return i;
                if (double.TryParse(Value, NumberStyles.Float, Inv, out double d)) return (int)d;
                return 0;
            }
            set { SetScalar(Kind.Number, value.ToString(Inv), false); }
        }

        public float AsFloat
        {
            get
            {
                if (kind == Kind.Bool) return flag ? 1 : 0;
                return float.TryParse(Value, NumberStyles.Float, Inv, out float f) ? f : 0f;
            }
            set
            {
                // JSON has no NaN or infinities; those become null.
                if (float.IsNaN(value) || float.IsInfinity(value)) SetScalar(Kind.Null, null, false);
                else SetScalar(Kind.Number, value.ToString("R", Inv), false);
            }
        }

        public bool AsBool
        {
            get
            {
                if (kind == Kind.Bool) return flag;
                if (kind == Kind.Number) return AsFloat != 0;
                return bool.TryParse(Value, out bool b) && b;
            }
            set { SetScalar(Kind.Bool, null, value); }
        }

        public static implicit operator JSONNode(string s)
        {
            var node = new JSONNode();
            node.Value = s;
            return node;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        void Write(StringBuilder sb)
        {
            switch (kind)
            {
                case Kind.Null: sb.Append("null"); break;
                case Kind.String: Quote(sb, text); break;
                case Kind.Number: sb.Append(text); break;
                case Kind.Bool: sb.Append(flag ? "true" : "false"); break;
                case Kind.Object:
                    sb.Append('{');
                    for (int i = 0; i < members.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        Quote(sb, members[i].Key);
                        sb.Append(':');
                        members[i].Value.Write(sb);
                    }
                    sb.Append('}');
                    break;
                case Kind.Array:
                    sb.Append('[');
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        items[i].Write(sb);
                    }
                    sb.Append(']');
                    break;
            }
        }

        // Non-ASCII characters are written as \uXXXX, so the text survives Cloud's ASCII encoding
        // and its Content-Length (the string length) equals the byte count.
        static void Quote(StringBuilder sb, string s)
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
                        if (c < 0x20 || c > 0x7e) sb.Append("\\u").Append(((int)c).ToString("x4", Inv));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public class JSONClass : JSONNode
    {
        public JSONClass() : base(true) { }
    }
}
