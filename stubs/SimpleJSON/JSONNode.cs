// Stand-in for the SimpleJSON library's node types: parses JSON text (through System.Text.Json) into nodes and writes nodes back as JSON text.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>
	/// A parsed JSON value. A key or index that is not there gives a JSONNull, which equals null,
	/// reads as 0 and "" and is no array. foreach gives (key, value) pairs: an object's members, an
	/// array's elements with an empty key.
	/// </summary>
	public abstract class JSONNode
	{
		public virtual JSONNode this[string key] => new JSONNull();
		public virtual JSONNode this[int index] => new JSONNull();
		public virtual int Count => 0;
		/// <summary>The plain text of a string, number or bool (no quotes); JSON text for objects and arrays.</summary>
		public virtual string Value => ToString();
		public bool IsArray => this is JSONArray;
		public JSONArray AsArray => this as JSONArray;

		public int AsInt
		{
			get
			{
				string v = Value;
				if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
				if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return (int)d;
				return v == "true" ? 1 : 0;
			}
		}

		public virtual IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { yield break; }

		/// <summary>The node as JSON text, strings quoted.</summary>
		public abstract override string ToString();

		static bool IsNull(object o) => o is null || o is JSONNull;
		public static bool operator ==(JSONNode a, object b) => IsNull(a) && IsNull(b) || ReferenceEquals(a, b);
		public static bool operator !=(JSONNode a, object b) => !(a == b);
		public override bool Equals(object obj) => this == obj;
		public override int GetHashCode() => base.GetHashCode();

		public static implicit operator string(JSONNode d) => IsNull(d) ? null : d.Value;
		public static implicit operator int(JSONNode d) => IsNull(d) ? 0 : d.AsInt;

		/// <summary>The node for the text, or null when the text is empty or not JSON.</summary>
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON)) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(aJSON))
					return From(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var o = new JSONObject();
					foreach (JsonProperty p in e.EnumerateObject()) o.Set(p.Name, From(p.Value));
					return o;
				case JsonValueKind.Array:
					var a = new JSONArray();
					foreach (JsonElement x in e.EnumerateArray()) a.Add(From(x));
					return a;
				case JsonValueKind.String: return new JSONString(e.GetString());
				case JsonValueKind.Number: return new JSONNumber(e.GetRawText());
				case JsonValueKind.True: return new JSONBool(true);
				case JsonValueKind.False: return new JSONBool(false);
				default: return new JSONNull();
			}
		}

		internal static string Quote(string s)
		{
			var sb = new StringBuilder("\"");
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			return sb.Append('"').ToString();
		}
	}

	public class JSONObject : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();

		internal void Set(string key, JSONNode value)
		{
			int i = members.FindIndex(m => m.Key == key);
			if (i >= 0) members[i] = new KeyValuePair<string, JSONNode>(key, value);
			else members.Add(new KeyValuePair<string, JSONNode>(key, value));
		}

		public override JSONNode this[string key]
		{
			get
			{
				foreach (KeyValuePair<string, JSONNode> m in members) if (m.Key == key) return m.Value;
				return new JSONNull();
			}
		}

		public override int Count => members.Count;
		public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() => ((IEnumerable<KeyValuePair<string, JSONNode>>)members.ToArray()).GetEnumerator();

		public override string ToString()
		{
			var parts = new List<string>();
			foreach (KeyValuePair<string, JSONNode> m in members) parts.Add(Quote(m.Key) + ":" + m.Value.ToString());
			return "{" + string.Join(",", parts) + "}";
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> items = new List<JSONNode>();

		internal void Add(JSONNode item) => items.Add(item);
		public override JSONNode this[int index] => index >= 0 && index < items.Count ? items[index] : new JSONNull();
		public override int Count => items.Count;

		public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
		{
			foreach (JSONNode item in items.ToArray()) yield return new KeyValuePair<string, JSONNode>("", item);
		}

		public override string ToString()
		{
			var parts = new List<string>();
			foreach (JSONNode item in items) parts.Add(item.ToString());
			return "[" + string.Join(",", parts) + "]";
		}
	}

	public class JSONString : JSONNode
	{
		readonly string data;
		public JSONString(string data) { this.data = data; }
		public override string Value => data;
		public override string ToString() => Quote(data);
	}

	public class JSONNumber : JSONNode
	{
		readonly string text;
		internal JSONNumber(string text) { this.text = text; }
		public override string Value => text;
		public override string ToString() => text;
	}

	public class JSONBool : JSONNode
	{
		readonly bool data;
		public JSONBool(bool data) { this.data = data; }
		public override string Value => data ? "true" : "false";
		public override string ToString() => Value;
	}

	/// <summary>JSON null, and what a missing key or index gives.</summary>
	public class JSONNull : JSONNode
	{
		public override string Value => "";
		public override string ToString() => "null";
	}
}
