// Stand-in for the Unity engine: WWW, real HTTP requests through HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient s_client = new HttpClient();

		private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		private readonly Task _task;
		private byte[] _bytes = new byte[0];
		private string _error;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					else
					{
						request.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
			}
			_task = Send(request);
		}

		private async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await s_client.SendAsync(request, _cancel.Token).ConfigureAwait(false))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					_bytes = body;
					if (!response.IsSuccessStatusCode)
						_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				_error = e is OperationCanceledException ? "Request aborted" : e.GetBaseException().Message;
			}
		}

		public bool isDone
		{
			get { return _task.IsCompleted; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		public float progress
		{
			// Jumps from 0 to 1 on completion, unlike Unity, which reports the fraction downloaded
			// so far.
			get { return isDone ? 1f : 0f; }
		}

		public string error
		{
			get { return isDone ? _error : null; }
		}

		public byte[] bytes
		{
			get { return isDone ? _bytes : new byte[0]; }
		}

		public string text
		{
			get { return isDone ? Encoding.UTF8.GetString(_bytes) : ""; }
		}

		// A texture of the reply's image size (read from a PNG or JPEG header; 8x8 when it is neither, as the engine's "?" image).
		public Texture2D texture
		{
			get
			{
				int w, h;
				if (!ImageSize(bytes, out w, out h))
				{
					w = 8;
					h = 8;
				}
				return new Texture2D(w, h);
			}
		}

		private static bool ImageSize(byte[] b, out int w, out int h)
		{
			w = h = 0;
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				return true;
			}
			if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < b.Length)
				{
					if (b[i] != 0xFF)
						return false;
					byte marker = b[i + 1];
					int len = (b[i + 2] << 8) | b[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (b[i + 5] << 8) | b[i + 6];
						w = (b[i + 7] << 8) | b[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		public void Dispose()
		{
			if (!_task.IsCompleted)
				_cancel.Cancel();
		}
	}
}
