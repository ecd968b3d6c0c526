using System;
using System.Collections;
using Parse;

namespace EldaFen
{
	/// <summary>
	/// Reads fields of server answers; a missing or null field gives an empty string or 0.
	/// </summary>
	public static class JM_Utility
	{
		public static string ParseString(Hashtable data, string key)
		{
			return data[key] == null ? string.Empty : data[key].ToString();
		}
		
		public static string ParseString(ParseObject data, string key)
		{
			return data.ContainsKey(key) && data[key] != null ? data[key].ToString() : string.Empty;
		}
		
		public static int ParseInt(ParseObject data, string key)
		{
			return data.ContainsKey(key) && data[key] != null ? Convert.ToInt32(data[key]) : 0;
		}
	}
}
