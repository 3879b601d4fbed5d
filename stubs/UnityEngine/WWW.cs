// Stand-in for UnityEngine.WWW (legacy networking): real HTTP through HttpClient, started on construction.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW : CustomYieldInstruction, IDisposable {
		static readonly HttpClient client = new HttpClient();
		volatile bool done;

		public string url { get; }
		public byte[] bytes { get; private set; }
		public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);
		public string error { get; private set; }
		public bool isDone => done;
		public override bool keepWaiting => !done;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			this.url = url;
			Task.Run(async () => {
				try {
					var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
					if (postData != null) req.Content = new ByteArrayContent(postData);
					if (headers != null) {
						foreach (var h in headers) {
							if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
					using (var res = await client.SendAsync(req)) {
						bytes = await res.Content.ReadAsByteArrayAsync();
						if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				} catch (Exception e) {
					error = e.Message;
				}
				done = true;
			});
		}

		/// <summary>
		/// Only a PNG's width and height are read here, while Unity decodes the image data, JPG as
		/// well, into the texture.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D tex) => tex.ReadSize(bytes);

		// The response is released once read; nothing else is held.
		public void Dispose() { }
	}
}
