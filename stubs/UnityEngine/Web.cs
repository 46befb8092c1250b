// Stand-in for Unity's UnityEngine.WWW, WWWForm and UnityEngine.Networking.UnityWebRequest: real HTTP through HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	// The HTTP core the web classes share; the frame loop lets in-flight requests finish before coroutines resume.
	internal static class Web
	{
		internal class Response
		{
			public byte[] bytes = new byte[0];
			public long code;
			public string error;
		}

		private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private static readonly List<Task> _pending = new List<Task>();

		internal static Task<Response> send(string url, string method, byte[] body, Dictionary<string, string> headers)
		{
			Task<Response> task = Task.Run(() => fetch(url, method, body, headers));
			lock (_pending) _pending.Add(task);
			return task;
		}

		internal static void settle()
		{
			Task[] tasks;
			lock (_pending)
			{
				tasks = _pending.ToArray();
				_pending.Clear();
			}
			Task.WaitAll(tasks);
		}

		private static async Task<Response> fetch(string url, string method, byte[] body, Dictionary<string, string> headers)
		{
			var res = new Response();
			try
			{
				if (url.StartsWith("file://") || !url.Contains("://"))
				{
					res.bytes = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
					res.code = 200;
					return res;
				}
				var msg = new HttpRequestMessage(new HttpMethod(method), url);
				string contentType = "application/x-www-form-urlencoded";
				foreach (var h in headers ?? new Dictionary<string, string>())
				{
					if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
					else msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				if (body != null)
				{
					msg.Content = new ByteArrayContent(body);
					msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				}
				using (HttpResponseMessage resp = await _client.SendAsync(msg))
				{
					res.code = (long)resp.StatusCode;
					res.bytes = await resp.Content.ReadAsByteArrayAsync();
					if (!resp.IsSuccessStatusCode) res.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				res.error = (e.InnerException ?? e).Message;
			}
			return res;
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly Task<Web.Response> _task;
		private Texture2D _texture;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			_url = url;
			_task = Web.send(url, postData == null ? "GET" : "POST", postData, headers);
		}

		private readonly string _url;
		public bool isDone => _task.IsCompleted;
		/// <summary>
		/// Progress is only 0 or 1, unlike Unity, which reports partial progress while the download
		/// runs.
		/// </summary>
		public float progress => isDone ? 1f : 0f;
		public override bool keepWaiting => !isDone;
		public string error => isDone ? _task.Result.error : null;
		public byte[] bytes => isDone ? _task.Result.bytes : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);

		// Images are not decoded here: a blank texture stands in for a downloaded picture.
		public Texture2D texture => _texture ?? (_texture = new Texture2D(1, 1) { name = _url });

		// Asset bundles carry no content here.
		public AssetBundle assetBundle => null;

		public void Dispose() { }

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
		/// <summary>
		/// The version is ignored and nothing is cached; every call starts a new download, unlike
		/// Unity, which keeps the file in a local cache under that version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
	}

	public class WWWForm
	{
		private readonly List<(string name, byte[] value, string file, string mime)> _fields = new List<(string, byte[], string, string)>();
		private readonly string _boundary = "----headless" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) => _fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType = "application/octet-stream") =>
			_fields.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType));

		private bool multipart => _fields.Any(f => f.file != null);

		public Dictionary<string, string> headers => new Dictionary<string, string>
		{
			["Content-Type"] = multipart ? "multipart/form-data; boundary=\"" + _boundary + "\"" : "application/x-www-form-urlencoded"
		};

		public byte[] data
		{
			get
			{
				if (!multipart)
					return Encoding.UTF8.GetBytes(string.Join("&", _fields.Select(f => WebUtility.UrlEncode(f.name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.value)))));
				var ms = new MemoryStream();
				foreach (var f in _fields)
				{
					string head = "--" + _boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\""
						+ (f.file != null ? "; filename=\"" + f.file + "\"\r\nContent-Type: " + f.mime : "") + "\r\n\r\n";
					ms.Write(Encoding.UTF8.GetBytes(head));
					ms.Write(f.value);
					ms.Write(Encoding.UTF8.GetBytes("\r\n"));
				}
				ms.Write(Encoding.UTF8.GetBytes("--" + _boundary + "--\r\n"));
				return ms.ToArray();
			}
		}
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal Func<byte[]> _bytes;
		public byte[] data => _bytes();
		public string text => System.Text.Encoding.UTF8.GetString(data);
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation { }

	public class UnityWebRequest : IDisposable
	{
		private Task<Web.Response> _task;

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
			downloadHandler = new DownloadHandler { _bytes = () => isDone ? _task.Result.bytes : new byte[0] };
		}

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");

		public string url { get; set; }
		public string method { get; set; }
		/// <summary>
		/// The timeout is stored but never used; every request falls under the client's fixed
		/// 30-second limit, unlike Unity, which aborts after this many seconds and treats 0 as no
		/// limit.
		/// </summary>
		public int timeout { get; set; }
		public DownloadHandler downloadHandler { get; }
		public bool isDone => _task != null && _task.IsCompleted;
		public string error => isDone ? _task.Result.error : null;
		public long responseCode => isDone ? _task.Result.code : 0;
		public bool isNetworkError => isDone && _task.Result.code == 0;
		public bool isHttpError => responseCode >= 400;

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			_task = Web.send(url, method, null, null);
			var op = new UnityWebRequestAsyncOperation();
			Headless._operations.Add(op);
			return op;
		}

		/// <summary>
		/// The body is empty, so a request that is still running is not aborted, unlike Unity,
		/// where Dispose aborts it and frees its resources.
		/// </summary>
		public void Dispose() { }
	}
}
