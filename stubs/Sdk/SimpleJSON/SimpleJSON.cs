// Stand-in for the SimpleJSON parser, written from the game's calls (Server_Miririo): JSON.Parse
// gives a node read by chained string keys, Count and Value. A missing key reads as an empty node
// (Value "", Count 0), never null. Nodes wrap Newtonsoft JTokens.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return new JSONNode(JsonConvert.DeserializeObject<JToken>(aJSON ?? string.Empty,
				new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }));
		}
	}

	public class JSONNode
	{
		readonly JToken token;

		internal JSONNode(JToken token) { this.token = token; }

		public JSONNode this[string aKey]
		{
			get { return new JSONNode(token is JObject ? ((JObject)token)[aKey] : null); }
		}

		// Objects count their keys, arrays their items; a value or a missing node counts 0.
		public int Count
		{
			get { return token is JContainer ? ((JContainer)token).Count : 0; }
		}

		// A string's text, a number's or a boolean's JSON text; "" for null, objects and arrays.
		public string Value
		{
			get
			{
				var value = token as JValue;
				if (value == null || value.Type == JTokenType.Null)
					return string.Empty;
				if (value.Type == JTokenType.String)
					return (string)value;
				return value.ToString(Formatting.None);
			}
		}

		public override string ToString()
		{
			return token == null ? string.Empty : token.ToString(Formatting.None);
		}
	}
}
