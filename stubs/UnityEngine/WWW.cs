// Stand-in for the Unity engine: WWW, real reads of file:// and http:// addresses.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static HttpClient sClient = new HttpClient();

		string mUrl;
		byte[] mBytes = new byte[0];
		string mError;
		volatile bool mDone;
		bool mDisposed;
		long mReceived;
		long mLength = -1;
		CancellationTokenSource mCancel;
		AssetBundle mBundle;

		public WWW(string url)
		{
			mUrl = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				ReadFile(url.Substring("file://".Length));
			}
			else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				mCancel = new CancellationTokenSource();
				Task.Run(() => Download(mCancel.Token));
			}
			else
			{
				ReadFile(url);
			}
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public bool isDone { get { Check(); return mDone; } }

		// A coroutine waiting on a disposed request goes on, and meets the disposed request itself.
		internal bool finished { get { return mDone || mDisposed; } }

		// A disposed request can't be read any more, as in the engine: a coroutine still polling it stops there.
		void Check()
		{
			if (mDisposed) throw new ObjectDisposedException("WWW", "The WWW of " + mUrl + " was disposed.");
		}

		public float progress
		{
			get
			{
				Check();
				if (mDone) return 1f;
				long length = Interlocked.Read(ref mLength);
				return length > 0 ? (float)Interlocked.Read(ref mReceived) / length : 0f;
			}
		}

		// Null when the read went well.
		public string error { get { Check(); return mDone ? mError : null; } }

		public byte[] bytes { get { Check(); return mDone ? mBytes : new byte[0]; } }

		public string text { get { Check(); return mDone ? TextAsset.Decode(mBytes) : ""; } }

		public AssetBundle assetBundle
		{
			get
			{
				Check();
				if (mBundle == null && mDone && mError == null) mBundle = AssetBundle.FromBytes(mBytes);
				return mBundle;
			}
		}

		void ReadFile(string path)
		{
			try
			{
				mBytes = File.ReadAllBytes(Uri.UnescapeDataString(path));
			}
			catch (Exception)
			{
				mError = "Couldn't open file " + path;
			}
			mDone = true;
		}

		async Task Download(CancellationToken cancel)
		{
			try
			{
				using (HttpResponseMessage response = await sClient.GetAsync(mUrl, HttpCompletionOption.ResponseHeadersRead, cancel))
				{
					Interlocked.Exchange(ref mLength, response.Content.Headers.ContentLength ?? -1);
					MemoryStream data = new MemoryStream();
					using (Stream s = await response.Content.ReadAsStreamAsync(cancel))
					{
						byte[] buffer = new byte[16384];
						int n;
						while ((n = await s.ReadAsync(buffer, 0, buffer.Length, cancel)) > 0)
						{
							data.Write(buffer, 0, n);
							Interlocked.Add(ref mReceived, n);
						}
					}
					mBytes = data.ToArray();
					if (!response.IsSuccessStatusCode) mError = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (OperationCanceledException)
			{
				mError = "Aborted";
			}
			catch (Exception e)
			{
				mError = e.Message;
			}
			mDone = true;
		}

		public void Dispose()
		{
			mDisposed = true;
			if (mCancel != null && !mDone) mCancel.Cancel();
		}

		public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s); }

		public static string UnEscapeURL(string s) { return HttpUtility.UrlDecode(s); }
	}
}
