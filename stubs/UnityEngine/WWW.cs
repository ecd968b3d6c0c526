// Stand-in for the Unity engine: WWW and WWWForm as real HTTP requests on a background task, sent to the server EngineHost.Server names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		// Requests sent and not yet answered (EngineHost.Run keeps pace with real time while there are any).
		internal static int outstanding;

		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;

		public string url { get; private set; }

		public WWW(string url) : this(url, (byte[])null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			// The code's fixed host names are replaced by EngineHost.Server; without it nothing goes out.
			if (string.IsNullOrEmpty(EngineHost.Server))
			{
				// Unity would try to connect; this stub fails at once, so isDone is already true
				// once the constructor returns.
				m_Error = "Cannot connect to destination host";
				m_Done = true;
				return;
			}
			string server = EngineHost.Server;
			Interlocked.Increment(ref outstanding);
			Task.Run(() => Send(server, postData, headers));
		}

		async Task Send(string pServer, byte[] pPost, Dictionary<string, string> pHeaders)
		{
			try
			{
				Uri server = new Uri(pServer);
				// Unity sends the request to the host in the URL; this stub keeps the URL's path
				// and query and takes the scheme, host and port from EngineHost.Server.
				UriBuilder target = new UriBuilder(url) { Scheme = server.Scheme, Host = server.Host, Port = server.Port };
				HttpRequestMessage request = new HttpRequestMessage(pPost == null ? HttpMethod.Get : HttpMethod.Post, target.Uri);
				if (pPost != null)
				{
					request.Content = new ByteArrayContent(pPost);
					foreach (KeyValuePair<string, string> h in pHeaders ?? new Dictionary<string, string>())
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				using (HttpResponseMessage response = await client.SendAsync(request, m_Cancel.Token))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			finally
			{
				m_Done = true;
				Interlocked.Decrement(ref outstanding);
			}
		}

		public bool isDone { get { return m_Done; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : ""; } }

		[Obsolete("Please use WWW.text instead")]
		public string data { get { return text; } }

		public override bool keepWaiting { get { return !m_Done; } }

		public void Dispose() { m_Cancel.Cancel(); }

		// Unity's URL encoding (WWWTranscoder): UTF-8, space as '+', control, non-ASCII and reserved bytes as lower-case %xx.
		const string FORBIDDEN = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

		public static string EscapeURL(string s)
		{
			StringBuilder b = new StringBuilder();
			foreach (byte c in Encoding.UTF8.GetBytes(s))
			{
				if (c == ' ') b.Append('+');
				else if (c < 32 || c > 126 || FORBIDDEN.IndexOf((char)c) >= 0) b.Append('%').Append(c.ToString("x2"));
				else b.Append((char)c);
			}
			return b.ToString();
		}

		public static string UnEscapeURL(string s)
		{
			MemoryStream bytes = new MemoryStream();
			byte[] input = Encoding.UTF8.GetBytes(s);
			for (int i = 0; i < input.Length; i++)
			{
				if (input[i] == '+') bytes.WriteByte((byte)' ');
				else if (input[i] == '%' && i + 2 < input.Length) { bytes.WriteByte(Convert.ToByte(Encoding.ASCII.GetString(input, i + 1, 2), 16)); i += 2; }
				else bytes.WriteByte(input[i]);
			}
			return Encoding.UTF8.GetString(bytes.ToArray());
		}
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}

		/// <summary>The fields URL-encoded as Unity does: name=value joined by '&amp;'.</summary>
		public byte[] data
		{
			get
			{
				List<string> parts = m_Fields.ConvertAll(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value));
				return Encoding.UTF8.GetBytes(string.Join("&", parts));
			}
		}
	}
}
