// Stand-in for the Unity engine's WWW and WWWForm: a real HTTP POST on a background thread. The
// setting UNITY_WEB_BASE (for example http://127.0.0.1:8080) sends every request there, keeping
// the URL's path, instead of to the host named in the URL.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return done; } }

		public WWW(string url, WWWForm form)
		{
			Task.Run(() => Send(Redirect(url), form));
		}

		public static string Redirect(string url)
		{
			string b = Environment.GetEnvironmentVariable("UNITY_WEB_BASE");
			if (string.IsNullOrEmpty(b)) return url;
			Uri u = new Uri(url);
			return b.TrimEnd('/') + u.PathAndQuery;
		}

		async Task Send(string target, WWWForm form)
		{
			try
			{
				HttpResponseMessage r = await client.PostAsync(target, new FormUrlEncodedContent(form.fields), cancel.Token);
				bytes = await r.Content.ReadAsByteArrayAsync(cancel.Token);
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			done = true;
		}

		// Ends the request and lets its connection and buffers go.
		public void Dispose() { cancel.Cancel(); }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
	}
}
