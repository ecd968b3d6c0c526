using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

/// <summary>
/// Writes JSON that JsonFx's JsonReader reads back: public fields and settable properties, enums
/// by name.
/// </summary>
public static class JsonHelper
{
	private static JsonSerializerSettings settings = new JsonSerializerSettings {
		ContractResolver = new WritableResolver(),
		Converters = { new StringEnumConverter() }
	};

	public static string Serialize(object pObject)
	{
		return JsonConvert.SerializeObject(pObject, settings);
	}

	// Properties without a setter (DataPlayer.difficulty, ...) are skipped, as JsonFx does.
	private class WritableResolver : DefaultContractResolver
	{
		protected override JsonProperty CreateProperty(MemberInfo pMember, MemberSerialization pMode)
		{
			JsonProperty property = base.CreateProperty(pMember, pMode);
			PropertyInfo info = pMember as PropertyInfo;
			if (info != null && !info.CanWrite)
			{
				property.Ignored = true;
			}
			return property;
		}
	}
}
