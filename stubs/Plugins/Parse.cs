// Stands in for the Parse SDK (namespace Parse): users and objects kept on this machine in a JSON file (ELDAFEN_PARSE_STORE, default parse_store.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
	// The stand-in's own: the file holding every class as {"ClassName":[{"objectId":"..","key":value,..}]}.
	public static class ParseStore
	{
		public static string FilePath { get; set; } = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ELDAFEN_PARSE_STORE"))
			? "parse_store.json" : Environment.GetEnvironmentVariable("ELDAFEN_PARSE_STORE");

		static readonly object gate = new object();

		// Reads the file, hands its data to pWork and, when pWrite, writes the data back; one caller at a time.
		internal static T Use<T>(bool pWrite, Func<JObject, T> pWork)
		{
			lock (gate)
			{
				JObject data = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
				T result = pWork(data);
				if (pWrite)
					File.WriteAllText(FilePath, data.ToString());
				return result;
			}
		}

		internal static JArray Class(JObject pData, string pClassName)
		{
			if (pData[pClassName] == null)
				pData[pClassName] = new JArray();
			return (JArray)pData[pClassName];
		}

		internal static JToken Token(object pValue)
		{
			return pValue == null ? JValue.CreateNull() : JToken.FromObject(pValue);
		}

		// A completed task, or one faulted with a ParseException as its only inner exception; never cancelled.
		internal static Task<T> Run<T>(Func<T> pWork)
		{
			try
			{
				return Task.FromResult(pWork());
			}
			catch (ParseException e)
			{
				return Task.FromException<T>(e);
			}
			catch (Exception e)
			{
				return Task.FromException<T>(new ParseException(ParseException.ErrorCode.OtherCause, e.Message, e));
			}
		}

		internal static Task Run(Action pWork)
		{
			return Run<object>(() => { pWork(); return null; });
		}
	}

	public class ParseException : Exception
	{
		public enum ErrorCode
		{
			OtherCause = -1,
			ObjectNotFound = 101,
			UsernameMissing = 200,
			PasswordMissing = 201,
			UsernameTaken = 202,
			SessionMissing = 206
		}

		public ParseException(ErrorCode code, string message, Exception cause = null) : base(message, cause)
		{
			Code = code;
		}

		public ErrorCode Code { get; private set; }
	}

	public class ParseObject
	{
		readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public ParseObject(string className)
		{
			ClassName = className;
		}

		public string ClassName { get; private set; }
		public string ObjectId { get; set; }

		public object this[string key]
		{
			get { return fields[key]; }
			set { fields[key] = value; }
		}

		public bool ContainsKey(string key)
		{
			return fields.ContainsKey(key);
		}

		public T Get<T>(string key)
		{
			object value = fields[key];
			return value == null ? default(T) : value is T ? (T)value : JToken.FromObject(value).ToObject<T>();
		}

		public bool TryGetValue<T>(string key, out T result)
		{
			result = default(T);
			if (!fields.ContainsKey(key))
				return false;
			try
			{
				result = Get<T>(key);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public Task SaveAsync()
		{
			return ParseStore.Run(() =>
			{
				if (this is ParseUser && (ObjectId == null || ParseUser.CurrentUser == null || ParseUser.CurrentUser.ObjectId != ObjectId))
					throw new ParseException(ParseException.ErrorCode.SessionMissing, "A user can only be saved while logged in as that user.");
				ObjectId = ParseStore.Use(true, data => (string)Write(data)["objectId"]);
			});
		}

		// Copies the fields into the stored record, a new one when there is no ObjectId yet.
		internal JObject Write(JObject pData)
		{
			JArray records = ParseStore.Class(pData, ClassName);
			JObject record;
			if (ObjectId == null)
			{
				record = new JObject { ["objectId"] = Guid.NewGuid().ToString("N").Substring(0, 10) };
				records.Add(record);
			}
			else
			{
				record = records.Children<JObject>().FirstOrDefault(r => (string)r["objectId"] == ObjectId);
				if (record == null)
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No " + ClassName + " object has the id " + ObjectId + ".");
			}
			foreach (KeyValuePair<string, object> field in fields)
				record[field.Key] = ParseStore.Token(field.Value);
			return record;
		}

		internal static ParseObject Read(string pClassName, JObject pRecord)
		{
			ParseObject result = CreateWithoutData(pClassName, (string)pRecord["objectId"]);
			foreach (JProperty property in pRecord.Properties())
				if (property.Name != "objectId" && property.Name != "password")
					result.fields[property.Name] = property.Value is JValue ? ((JValue)property.Value).Value : property.Value;
			return result;
		}

		public static ParseObject CreateWithoutData(string className, string objectId)
		{
			ParseObject result = className == "_User" ? new ParseUser() : new ParseObject(className);
			result.ObjectId = objectId;
			return result;
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}
	}

	public class ParseUser : ParseObject
	{
		string password;

		public ParseUser() : base("_User")
		{
		}

		/// <summary>
		/// In this stub the current user lives only in memory for the life of the process, unlike
		/// the Parse SDK, which also keeps it on the device so it survives a restart.
		/// </summary>
		public static ParseUser CurrentUser { get; private set; }

		public string Username
		{
			get { string value; TryGetValue("username", out value); return value; }
			set { this["username"] = value; }
		}

		public string Password
		{
			set { password = value; }
		}

		public string Email
		{
			get { string value; TryGetValue("email", out value); return value; }
			set { this["email"] = value; }
		}

		// Stores the user and logs in as it.
		public Task SignUpAsync()
		{
			return ParseStore.Run(() =>
			{
				if (string.IsNullOrEmpty(Username))
					throw new ParseException(ParseException.ErrorCode.UsernameMissing, "Cannot sign up a user with an empty name.");
				if (string.IsNullOrEmpty(password))
					throw new ParseException(ParseException.ErrorCode.PasswordMissing, "Cannot sign up a user with an empty password.");
				ObjectId = ParseStore.Use(true, data =>
				{
					// Only the username is checked for a duplicate here, unlike Parse, which also
					// refuses a sign-up whose email is already taken.
					if (ParseStore.Class(data, ClassName).Any(r => (string)r["username"] == Username))
						throw new ParseException(ParseException.ErrorCode.UsernameTaken, "The username " + Username + " is already taken.");
					JObject record = Write(data);
					record["password"] = Hash(password);
					return (string)record["objectId"];
				});
				CurrentUser = this;
			});
		}

		public static Task<ParseUser> LogInAsync(string username, string password)
		{
			return ParseStore.Run(() =>
			{
				JObject record = ParseStore.Use(false, data => ParseStore.Class(data, "_User").Children<JObject>()
					.FirstOrDefault(r => (string)r["username"] == username && (string)r["password"] == Hash(password)));
				if (record == null)
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Invalid username or password.");
				CurrentUser = (ParseUser)Read("_User", record);
				return CurrentUser;
			});
		}

		public static Task LogOutAsync()
		{
			return ParseStore.Run(() => { CurrentUser = null; });
		}

		static string Hash(string pPassword)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(pPassword ?? "")));
		}
	}

	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		List<Func<JObject, bool>> filters = new List<Func<JObject, bool>>();
		string orderKey;
		int limit = 100;

		internal ParseQuery(string pClassName)
		{
			className = pClassName;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			JToken wanted = ParseStore.Token(value);
			// Whole values are compared in this stub, so an array field matches only an identical
			// array, unlike Parse, where equality against an array field also matches when the
			// array contains the value.
			return With(q => q.filters.Add(r => JToken.DeepEquals(r[key], wanted)));
		}

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			List<JToken> wanted = values.Select(v => ParseStore.Token(v)).ToList();
			return With(q => q.filters.Add(r => wanted.Any(w => JToken.DeepEquals(r[key], w))));
		}

		public ParseQuery<T> OrderByDescending(string key)
		{
			return With(q => q.orderKey = key);
		}

		// Parse's default is 100 results.
		public ParseQuery<T> Limit(int count)
		{
			return With(q => q.limit = count);
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			return ParseStore.Run<IEnumerable<T>>(() =>
			{
				IEnumerable<JObject> records = ParseStore.Use(false, data => ParseStore.Class(data, className).Children<JObject>().Where(r => filters.All(f => f(r))).ToList());
				if (orderKey != null)
					records = records.OrderByDescending(r => r[orderKey] as JValue);
				return records.Take(limit).Select(r => (T)ParseObject.Read(className, r)).ToList();
			});
		}

		// Queries are immutable: each condition gives a new query.
		ParseQuery<T> With(Action<ParseQuery<T>> pChange)
		{
			ParseQuery<T> copy = (ParseQuery<T>)MemberwiseClone();
			copy.filters = new List<Func<JObject, bool>>(filters);
			pChange(copy);
			return copy;
		}
	}
}
