// Stand-in for the engine's web requests (UnityWebRequest, its handlers, WWW, WWWForm): real HTTP through one HttpClient; the setting GAME_SERVER sends every request there, unset the phone is offline.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	/// <summary>One HTTP exchange as the web request types need it, run on the shared client.</summary>
	internal sealed class WebCall
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

		public volatile bool done;
		public long code;
		public byte[] body = new byte[0];
		public string error;
		public bool networkError;

		/// <summary>Starts the exchange at once; the frame loop waits for it before the next frame.</summary>
		public WebCall(string url, string method, byte[] content, IEnumerable<KeyValuePair<string, string>> headers)
		{
			Task task = Run(url, method, content, headers);
			Engine.Track(task);
		}

		async Task Run(string url, string method, byte[] content, IEnumerable<KeyValuePair<string, string>> headers)
		{
			try
			{
				string server = Environment.GetEnvironmentVariable("GAME_SERVER");
				if (string.IsNullOrEmpty(server)) { Fail("Cannot resolve destination host"); return; }
				var target = new Uri(url);
				var home = new Uri(server);
				if (target.Authority != home.Authority) target = new Uri(home, target.PathAndQuery);

				var message = new HttpRequestMessage(new HttpMethod(method), target);
				if (content != null) message.Content = new ByteArrayContent(content);
				foreach (var h in headers)
					if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
					{
						message.Content.Headers.Remove(h.Key);
						message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}

				using HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false);
				body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				code = (long)response.StatusCode;
				if (code >= 400) error = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				Fail(e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host");
			}
			finally { done = true; }
		}

		void Fail(string why) { error = why; networkError = true; body = new byte[0]; }
	}

	public class UnityWebRequest
	{
		readonly string url, method;
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		WebCall call;

		public UploadHandler uploadHandler { get; set; }
		public DownloadHandler downloadHandler { get; set; }

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public static UnityWebRequest Get(string url) => new UnityWebRequest(url, "GET") { downloadHandler = new DownloadHandlerBuffer() };

		public void SetRequestHeader(string name, string value) => headers[name] = value;

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			call = new WebCall(url, method, uploadHandler?.data, headers);
			return new UnityWebRequestAsyncOperation(this);
		}

		/// <summary>True once the answer (or the failure) is in; the body then sits in the download handler.</summary>
		internal bool isDone
		{
			get
			{
				if (call == null || !call.done) return false;
				if (downloadHandler != null && downloadHandler.received == null) downloadHandler.received = call.body;
				return true;
			}
		}

		public string error => isDone ? call.error : null;
		public bool isNetworkError => isDone && call.networkError;
		public bool isHttpError => isDone && !call.networkError && call.code >= 400;

		public void Dispose() { }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		readonly UnityWebRequest request;
		internal UnityWebRequestAsyncOperation(UnityWebRequest request) { this.request = request; }
		public override bool isDone => request.isDone;
	}

	public class DownloadHandler
	{
		internal byte[] received;
		public byte[] data => received ?? new byte[0];
		public string text => Encoding.UTF8.GetString(data);
	}

	public class DownloadHandlerBuffer : DownloadHandler { }

	public class UploadHandler
	{
		internal byte[] data;
	}

	public class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { this.data = data; }
	}
}

namespace UnityEngine
{
	using UnityEngine.Networking;

	/// <summary>The older request type: starts on construction, waited on by yielding it.</summary>
	public class WWW : CustomYieldInstruction
	{
		readonly WebCall call;

		public WWW(string url) : this(url, null, null) { }

		/// <summary>With post data it is a POST, without it a GET.</summary>
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			var list = new List<KeyValuePair<string, string>>();
			if (headers != null)
				foreach (DictionaryEntry h in headers) list.Add(new KeyValuePair<string, string>(h.Key.ToString(), h.Value?.ToString()));
			call = new WebCall(url, postData == null ? "GET" : "POST", postData, list);
		}

		public bool isDone => call.done;
		public override bool keepWaiting => !call.done;
		public byte[] bytes => call.done ? call.body : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		public string error => call.done ? call.error : null;

		/// <summary>Form-style escaping: UTF-8 percent codes, a space becomes '+'.</summary>
		public static string EscapeURL(string s) => System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8);
	}

	/// <summary>The scripts only make an empty form.</summary>
	public class WWWForm { }
}
