// Stands in for MiniJSON (the old Hashtable/ArrayList version, renamed MiniJSONL); the parsing is Newtonsoft.Json's.
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSONL
{
	static readonly JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

	// Objects become Hashtable, arrays ArrayList, numbers double; null when the text is not JSON.
	public static object jsonDecode(string pJson)
	{
		if (pJson == null)
			return null;
		try
		{
			JToken token = JsonConvert.DeserializeObject<JToken>(pJson, settings);
			return token == null ? null : Decode(token);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	public static string jsonEncode(object pJson)
	{
		return JsonConvert.SerializeObject(pJson);
	}

	static object Decode(JToken pToken)
	{
		switch (pToken.Type)
		{
			case JTokenType.Object:
				Hashtable table = new Hashtable();
				foreach (JProperty property in ((JObject)pToken).Properties())
					table[property.Name] = Decode(property.Value);
				return table;
			case JTokenType.Array:
				ArrayList list = new ArrayList();
				foreach (JToken item in pToken)
					list.Add(Decode(item));
				return list;
			case JTokenType.Integer:
			case JTokenType.Float:
				return pToken.Value<double>();
			default:
				return ((JValue)pToken).Value;
		}
	}
}
