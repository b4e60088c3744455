// Stand-in for SimpleJSON, the small JSON tree library the launcher's documents are read and
// written with. Only what the launcher calls, plus the parse that reading a downloaded document
// needs; written from the launcher's calls, it is not that library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public enum JSONTextMode
    {
        Compact,
        Indent
    }

    /// <summary>
    /// A value of a JSON document. A missing key or index reads as a JSON null, whose value is
    /// empty text.
    /// </summary>
    public abstract class JSONNode
    {
        public virtual JSONNode this[string key] => JSONNull.Instance;

        public virtual JSONNode this[int index] => JSONNull.Instance;

        /// <summary>The value as text: a string's characters, a number or a bool as written.</summary>
        public virtual string Value => string.Empty;

        public virtual int Count => 0;

        public virtual IEnumerable<JSONNode> Children => Array.Empty<JSONNode>();

        public virtual bool HasKey(string key) => false;

        public bool IsArray => this is JSONArray;

        public bool IsString => this is JSONString;

        public JSONArray AsArray => this as JSONArray;

        /// <summary>Numbers read from the value's text; text that is no number reads as 0.</summary>
        public long AsLong => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? (long)v : 0;

        public int AsInt => (int)AsLong;

        /// <summary>
        /// Text that bool.TryParse rejects gives false here. SimpleJSON instead returns true for
        /// any non-empty text that is not a bool.
        /// </summary>
        public bool AsBool => bool.TryParse(Value, out bool v) && v;

        /// <summary>
        /// Writes the node as JSON text. In indent mode each member or element goes on its own
        /// line, <paramref name="indentStep"/> spaces deeper than <paramref name="indent"/>, where
        /// the closing bracket stands; compact mode adds no whitespace.
        /// </summary>
        public abstract void WriteToStringBuilder(StringBuilder builder, int indent, int indentStep, JSONTextMode mode);

        /// <summary>False when both are the same node, or when a JSON null is compared with null.</summary>
        public static bool AreNotEqual(JSONNode node, object other) => other == null ? !(node == null || node is JSONNull) : !ReferenceEquals(node, other);

        /// <summary>Reads a JSON document; text that is not JSON throws a FormatException.</summary>
        public static JSONNode Parse(string text)
        {
            int at = 0;
            JSONNode node = ReadValue(text, ref at);
            SkipSpace(text, ref at);
            if (at != text.Length)
            {
                throw new FormatException("Unexpected text after the JSON value at " + at);
            }
            return node;
        }

        private static JSONNode ReadValue(string text, ref int at)
        {
            SkipSpace(text, ref at);
            if (at >= text.Length)
            {
                throw new FormatException("Unexpected end of the JSON text");
            }
            switch (text[at])
            {
                case '{':
                    JSONObject obj = new JSONObject();
                    at++;
                    if (Next(text, ref at, '}'))
                    {
                        return obj;
                    }
                    do
                    {
                        SkipSpace(text, ref at);
                        string key = ReadString(text, ref at);
                        Expect(text, ref at, ':');
                        obj.Add(key, ReadValue(text, ref at));
                    }
                    while (Next(text, ref at, ','));
                    Expect(text, ref at, '}');
                    return obj;
                case '[':
                    JSONArray array = new JSONArray();
                    at++;
                    if (Next(text, ref at, ']'))
                    {
                        return array;
                    }
                    do
                    {
                        array.Add(ReadValue(text, ref at));
                    }
                    while (Next(text, ref at, ','));
                    Expect(text, ref at, ']');
                    return array;
                case '"':
                    return new JSONString(ReadString(text, ref at));
            }
            int start = at;
            while (at < text.Length && "{}[],:\" \t\r\n".IndexOf(text[at]) < 0)
            {
                at++;
            }
            string word = text.Substring(start, at - start);
            switch (word)
            {
                case "true": return new JSONBool(true);
                case "false": return new JSONBool(false);
                case "null": return JSONNull.Instance;
            }
            if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
            {
                return new JSONNumber(number);
            }
            throw new FormatException("Unexpected JSON value '" + word + "' at " + start);
        }

        private static string ReadString(string text, ref int at)
        {
            if (at >= text.Length || text[at] != '"')
            {
                throw new FormatException("Expected a string at " + at);
            }
            StringBuilder value = new StringBuilder();
            for (at++; at < text.Length; at++)
            {
                char c = text[at];
                if (c == '"')
                {
                    at++;
                    return value.ToString();
                }
                if (c == '\\' && ++at < text.Length)
                {
                    c = text[at];
                    switch (c)
                    {
                        case 'b': c = '\b'; break;
                        case 'f': c = '\f'; break;
                        case 'n': c = '\n'; break;
                        case 'r': c = '\r'; break;
                        case 't': c = '\t'; break;
                        case 'u':
                            c = (char)int.Parse(text.Substring(at + 1, 4), NumberStyles.HexNumber);
                            at += 4;
                            break;
                    }
                }
                value.Append(c);
            }
            throw new FormatException("Unterminated JSON string");
        }

        private static void SkipSpace(string text, ref int at)
        {
            while (at < text.Length && char.IsWhiteSpace(text[at]))
            {
                at++;
            }
        }

        private static bool Next(string text, ref int at, char c)
        {
            SkipSpace(text, ref at);
            if (at < text.Length && text[at] == c)
            {
                at++;
                return true;
            }
            return false;
        }

        private static void Expect(string text, ref int at, char c)
        {
            if (!Next(text, ref at, c))
            {
                throw new FormatException("Expected '" + c + "' at " + at);
            }
        }

        internal static void WriteString(StringBuilder builder, string text)
        {
            builder.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            builder.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }

        internal static void WriteItems<T>(StringBuilder builder, char open, char close, ICollection<T> items, int indent, int indentStep, JSONTextMode mode, Action<T, int> writeItem)
        {
            builder.Append(open);
            int n = 0;
            foreach (T item in items)
            {
                if (n++ > 0)
                {
                    builder.Append(',');
                }
                if (mode == JSONTextMode.Indent)
                {
                    builder.AppendLine().Append(' ', indent + indentStep);
                }
                writeItem(item, indent + indentStep);
            }
            if (mode == JSONTextMode.Indent && n > 0)
            {
                builder.AppendLine().Append(' ', indent);
            }
            builder.Append(close);
        }
    }

    public class JSONObject : JSONNode
    {
        private readonly Dictionary<string, JSONNode> members = new Dictionary<string, JSONNode>();

        /// <summary>
        /// A missing key gives the shared JSON null here. SimpleJSON returns a lazy-creator node
        /// instead, which compares equal to null and adds the key to its object once a value is
        /// assigned through it.
        /// </summary>
        public override JSONNode this[string key] => members.TryGetValue(key, out JSONNode node) ? node : JSONNull.Instance;

        public override bool HasKey(string key) => members.ContainsKey(key);

        /// <summary>Adds a member; a key already present gets the new value in its old place.</summary>
        public void Add(string key, JSONNode item)
        {
            // A null key makes the dictionary throw ArgumentNullException here, whereas SimpleJSON
            // stores the item under a new GUID key.
            members[key] = item;
        }

        public override void WriteToStringBuilder(StringBuilder builder, int indent, int indentStep, JSONTextMode mode)
        {
            WriteItems(builder, '{', '}', members, indent, indentStep, mode, (member, depth) =>
            {
                WriteString(builder, member.Key);
                builder.Append(mode == JSONTextMode.Indent ? " : " : ":");
                member.Value.WriteToStringBuilder(builder, depth, indentStep, mode);
            });
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        /// <summary>
        /// An index out of range gives the shared JSON null here. SimpleJSON returns a lazy-creator
        /// node instead, which compares equal to null.
        /// </summary>
        public override JSONNode this[int index] => index >= 0 && index < items.Count ? items[index] : JSONNull.Instance;

        public override int Count => items.Count;

        public override IEnumerable<JSONNode> Children => items;

        public void Add(JSONNode item)
        {
            items.Add(item);
        }

        public override void WriteToStringBuilder(StringBuilder builder, int indent, int indentStep, JSONTextMode mode)
        {
            WriteItems(builder, '[', ']', items, indent, indentStep, mode, (item, depth) => item.WriteToStringBuilder(builder, depth, indentStep, mode));
        }
    }

    public class JSONString : JSONNode
    {
        private readonly string data;

        /// <summary>A null string is held, and written, as an empty one.</summary>
        public JSONString(string data)
        {
            this.data = data ?? string.Empty;
        }

        public override string Value => data;

        public override void WriteToStringBuilder(StringBuilder builder, int indent, int indentStep, JSONTextMode mode)
        {
            WriteString(builder, data);
        }
    }

    public class JSONNumber : JSONNode
    {
        private readonly double data;

        public JSONNumber(double data)
        {
            this.data = data;
        }

        public override string Value => data.ToString("R", CultureInfo.InvariantCulture);

        public override void WriteToStringBuilder(StringBuilder builder, int indent, int indentStep, JSONTextMode mode)
        {
            builder.Append(Value);
        }
    }

    public class JSONBool : JSONNode
    {
        private readonly bool data;

        public JSONBool(bool data)
        {
            this.data = data;
        }

        public override string Value => data ? "true" : "false";

        public override void WriteToStringBuilder(StringBuilder builder, int indent, int indentStep, JSONTextMode mode)
        {
            builder.Append(Value);
        }
    }

    internal sealed class JSONNull : JSONNode
    {
        internal static readonly JSONNull Instance = new JSONNull();

        public override void WriteToStringBuilder(StringBuilder builder, int indent, int indentStep, JSONTextMode mode)
        {
            builder.Append("null");
        }
    }
}
