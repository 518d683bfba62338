// Stand-in for SimpleJSON: a small read-only JSON tree whose parsing is handed on to System.Text.Json.
// As in SimpleJSON a missing key or index gives an empty node (Value ""), never null.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		/// <summary>Parses a JSON text; a null or blank text gives an empty node, malformed text throws JsonException.</summary>
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON)) return JSONNode.Empty;
			using (JsonDocument doc = JsonDocument.Parse(aJSON)) return new JSONNode(doc.RootElement.Clone());
		}
	}

	public class JSONNode : IEnumerable<JSONNode>
	{
		internal static readonly JSONNode Empty = new JSONNode(null);
		readonly JsonElement? mElement;

		internal JSONNode(JsonElement? element) { mElement = element; }

		JsonValueKind Kind { get { return mElement.HasValue ? mElement.Value.ValueKind : JsonValueKind.Undefined; } }

		public JSONNode this[string aKey]
		{
			get
			{
				JsonElement v;
				return Kind == JsonValueKind.Object && aKey != null && mElement.Value.TryGetProperty(aKey, out v) ? new JSONNode(v) : Empty;
			}
		}

		/// <summary>The n-th element of an array, or the n-th value of an object.</summary>
		public JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < Count ? Childs.ElementAt(aIndex) : Empty; }
		}

		public int Count
		{
			get
			{
				switch (Kind)
				{
					case JsonValueKind.Array: return mElement.Value.GetArrayLength();
					case JsonValueKind.Object: return mElement.Value.EnumerateObject().Count();
					default: return 0;
				}
			}
		}

		/// <summary>Array elements or object values, in document order.</summary>
		public IEnumerable<JSONNode> Childs
		{
			get
			{
				switch (Kind)
				{
					case JsonValueKind.Array: return mElement.Value.EnumerateArray().Select(e => new JSONNode(e)).ToList();
					case JsonValueKind.Object: return mElement.Value.EnumerateObject().Select(p => new JSONNode(p.Value)).ToList();
					default: return new JSONNode[0];
				}
			}
		}

		/// <summary>A string's text; a number's, bool's or null's JSON text; "" for objects, arrays and missing nodes.</summary>
		public string Value
		{
			get
			{
				switch (Kind)
				{
					case JsonValueKind.String: return mElement.Value.GetString();
					case JsonValueKind.Number:
					case JsonValueKind.True:
					case JsonValueKind.False:
					case JsonValueKind.Null: return mElement.Value.GetRawText();
					default: return "";
				}
			}
		}

		public double AsDouble
		{
			get
			{
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
			}
		}

		public int AsInt
		{
			get
			{
				int i;
				return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : (int)AsDouble;
			}
		}

		public float AsFloat { get { return (float)AsDouble; } }

		public bool AsBool
		{
			get
			{
				bool b;
				return bool.TryParse(Value, out b) ? b : AsDouble != 0.0;
			}
		}

		public IEnumerator<JSONNode> GetEnumerator() { return Childs.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		/// <summary>The node's JSON text ("" for a missing node).</summary>
		public override string ToString() { return mElement.HasValue ? mElement.Value.GetRawText() : ""; }

		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
	}
}
