// Stand-in for the Unity engine (a host program, not rebuilt): WWW, WWWForm, AssetBundle, UnityWebRequest. Real HTTP
// in the background; a reply is seen by the scripts from the next frame on. With EngineHost.WebServer set, every
// request goes there with its path and query; without it only 127.0.0.1/localhost is reached.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
	internal sealed class WebJob {
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseCookies = false, UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		internal volatile bool finished;
		internal bool observed;
		internal byte[] bytes = new byte[0];
		internal string error;
		internal Dictionary<string, string> headers = new Dictionary<string, string>();
		internal Action onDone;

		internal WebJob(string url, byte[] post, Dictionary<string, string> requestHeaders) {
			EngineHost.web.Add(this);
			string target;
			try {
				target = Target(url);
			} catch (Exception e) {
				error = e is UriFormatException ? "malformed URL" : e.Message;
				finished = true;
				return;
			}
			Task.Run(() => Run(target, post, requestHeaders));
		}

		static string Target(string url) {
			Uri u = new Uri(url.Contains("://") ? url : "http://" + url);
			if (EngineHost.WebServer != null) return EngineHost.WebServer.TrimEnd('/') + u.PathAndQuery;
			if (!u.IsLoopback) throw new Exception("Cannot resolve destination host");
			return u.AbsoluteUri;
		}

		async Task Run(string target, byte[] post, Dictionary<string, string> requestHeaders) {
			try {
				HttpRequestMessage req = new HttpRequestMessage(post != null ? HttpMethod.Post : HttpMethod.Get, target);
				if (post != null) req.Content = new ByteArrayContent(post);
				if (requestHeaders != null)
					foreach (KeyValuePair<string, string> h in requestHeaders) {
						if (string.IsNullOrEmpty(h.Value)) continue;
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (HttpResponseMessage resp = await client.SendAsync(req, cancel.Token)) {
					byte[] body = await resp.Content.ReadAsByteArrayAsync(cancel.Token);
					int status = (int)resp.StatusCode;
					// Header names match in any case, plus the status line.
					Dictionary<string, string> hd = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					hd["STATUS"] = "HTTP/" + resp.Version + " " + status + " " + resp.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers.Concat(resp.Content.Headers))
						hd[h.Key] = string.Join(", ", h.Value);
					bytes = body;
					headers = hd;
					if (status >= 400) error = status + " " + resp.ReasonPhrase;
				}
			} catch (Exception) {
				error = cancel.IsCancellationRequested ? "Request aborted" : "Cannot connect to destination host";
			}
			finished = true;
		}

		// Called by the frame loop once the reply is in.
		internal void Observe() {
			observed = true;
			if (onDone != null) onDone();
		}

		internal void Abort() {
			cancel.Cancel();
			EngineHost.web.Remove(this);
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable {
		readonly WebJob job;
		readonly string src;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			src = url;
			job = new WebJob(url, postData, headers);
		}
		// Nothing is cached: a plain download.
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public string url { get { return src; } }
		public bool isDone { get { return job.observed; } }
		public override bool keepWaiting { get { return !job.observed; } }
		/// <summary>
		/// Progress jumps from 0 to 1 once the reply is observed, where Unity's WWW reports partial
		/// progress while a download runs.
		/// </summary>
		public float progress { get { return job.observed ? 1f : 0f; } }
		public byte[] bytes { get { return job.observed ? job.bytes : new byte[0]; } }
		public string text { get { return job.observed ? Encoding.UTF8.GetString(job.bytes) : ""; } }
		public string error { get { return job.observed ? job.error : null; } }
		public int bytesDownloaded { get { return job.observed ? job.bytes.Length : 0; } }
		public Dictionary<string, string> responseHeaders { get { return job.observed ? job.headers : new Dictionary<string, string>(); } }
		/// <summary>
		/// Only stored here, so no request depends on it.
		/// </summary>
		public ThreadPriority threadPriority { get; set; }
		// No asset bundle format is read here: a download with a bundle's signature gives a blank placeholder bundle.
		public AssetBundle assetBundle { get { return bytes.Length >= 7 && Encoding.ASCII.GetString(bytes, 0, 7) == "UnityFS" ? new AssetBundle() : null; } }
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
		public void Dispose() { job.Abort(); }
	}

	public class WWWForm {
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
		public byte[] data {
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
		public Dictionary<string, string> headers {
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	// A blank placeholder (no bundle can be read here): a GameObject asked for is a blank UI object of that name.
	public sealed class AssetBundle : Object {
		internal AssetBundle() { }
		public T LoadAsset<T>(string name) where T : Object { return typeof(T) == typeof(GameObject) ? (T)(Object)new GameObject(name, true, true) : null; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}

namespace UnityEngine.Networking {
	public class UnityWebRequest {
		readonly string url;
		public UnityWebRequest(string url) { this.url = url; }
		public DownloadHandler downloadHandler { get; set; }
		public string error { get; private set; }

		public AsyncOperation Send() {
			AsyncOperation op = new AsyncOperation();
			WebJob job = new WebJob(url, null, null);
			job.onDone = () => {
				error = job.error;
				if (downloadHandler != null) downloadHandler.data = job.bytes;
				op.isDone = true;
			};
			return op;
		}
	}

	public class DownloadHandler {
		internal byte[] data;
	}

	public sealed class DownloadHandlerTexture : DownloadHandler {
		Texture2D tex;
		/// <summary>
		/// The readable flag is ignored, where Unity keeps a texture asked for with false
		/// unreadable by scripts.
		/// </summary>
		public DownloadHandlerTexture(bool readable) { }
		public Texture2D texture {
			get {
				if (tex == null) {
					tex = new Texture2D(2, 2);
					if (data != null) tex.LoadImage(data);
				}
				return tex;
			}
		}
	}
}
