// Stands in for JsonFx's JsonReader (as bundled in the A* Pathfinding Project): hands on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
	public class JsonReader
	{
		// JsonFx builds new collections; Newtonsoft would otherwise add to those made by field initialisers.
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

		public static T Deserialize<T>(string pValue)
		{
			return JsonConvert.DeserializeObject<T>(pValue, settings);
		}
	}
}
