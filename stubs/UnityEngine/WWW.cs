// Stands in for UnityEngine.WWW and WWWForm: real HTTP (HttpClient) or file:// reads, finished before the coroutine
// that yields it resumes (the request completes in the constructor, so frames stay deterministic).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public partial class WWWForm
	{
		internal List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { mFields.Add(new KeyValuePair<string, string>(name, value)); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", mFields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")))); } }
	}

	public partial class WWW : IDisposable
	{
		static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		byte[] mBytes = new byte[0];
		Texture2D mTexture;
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form.data) { }
		public WWW(string url, byte[] postData)
		{
			try
			{
				if (url.StartsWith("file://")) mBytes = File.ReadAllBytes(url.Substring(7));
				else
				{
					HttpContent body = null;
					if (postData != null)
					{
						body = new ByteArrayContent(postData);
						body.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					}
					using (HttpResponseMessage r = (body == null ? sClient.GetAsync(url) : sClient.PostAsync(url, body)).GetAwaiter().GetResult())
					{
						mBytes = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						foreach (var h in r.Headers.Concat(r.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
						if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
			}
			catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
			isDone = true;
		}

		public byte[] bytes { get { return mBytes; } }
		public string text { get { using (var r = new StreamReader(new MemoryStream(mBytes), Encoding.UTF8, true)) return r.ReadToEnd(); } }
		public Texture2D texture
		{
			get
			{
				if (mTexture == null) { mTexture = new Texture2D(1, 1); mTexture.LoadImage(mBytes.Length > 0 ? mBytes : null); }
				return mTexture;
			}
		}
		/// <summary>
		/// Dispose does nothing in this stub, while Unity's aborts a request still running and
		/// frees it.
		/// </summary>
		public void Dispose() { }
	}
}
