// Stand-in for the SimpleJSON library: a JSON tree in which indexing creates what it reaches (a missing node
// indexed by a key becomes an object, by a number an array), and ToString() gives compact JSON.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        string literal = "null";   // the JSON text of a string, number, boolean or null
        private protected List<KeyValuePair<string, JSONNode>> members;
        List<JSONNode> items;

        public JSONNode this[string key]
        {
            get
            {
                members ??= new List<KeyValuePair<string, JSONNode>>();
                int i = members.FindIndex(m => m.Key == key);
                if (i >= 0)
                {
                    return members[i].Value;
                }
                // Reading a missing key adds it as a null member here; SimpleJSON returns a
                // placeholder that joins the tree only on assignment.
                JSONNode node = new JSONNode();
                members.Add(new KeyValuePair<string, JSONNode>(key, node));
                return node;
            }
            set
            {
                JSONNode node = this[key];
                node.literal = value.literal;
                node.members = value.members;
                node.items = value.items;
            }
        }

        public JSONNode this[int index]
        {
            get
            {
                items ??= new List<JSONNode>();
                // Reading past the end pads the array likewise.
                while (items.Count <= index)
                {
                    items.Add(new JSONNode());
                }
                return items[index];
            }
        }

        public int AsInt { set { literal = value.ToString(CultureInfo.InvariantCulture); } }
        public float AsFloat { set { literal = value.ToString("R", CultureInfo.InvariantCulture); } }
        public bool AsBool { set { literal = value ? "true" : "false"; } }

        public static implicit operator JSONNode(string s)
        {
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                if (c == '"' || c == '\\')
                {
                    sb.Append('\\').Append(c);
                }
                else if (c < 0x20 || c > 0x7e)
                {
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return new JSONNode { literal = sb.Append('"').ToString() };
        }

        public override string ToString()
        {
            if (members != null)
            {
                List<string> parts = members.ConvertAll(m => ((JSONNode)m.Key).literal + ":" + m.Value);
                return "{" + string.Join(",", parts) + "}";
            }
            if (items != null)
            {
                return "[" + string.Join(",", items) + "]";
            }
            return literal;
        }
    }

    public class JSONClass : JSONNode
    {
        public JSONClass()
        {
            members = new List<KeyValuePair<string, JSONNode>>();
        }
    }
}
