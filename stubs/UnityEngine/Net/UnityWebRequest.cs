// Stand-in for UnityEngine.Networking's web requests: GET/HEAD over HTTP and file:// on a worker thread, bundles via Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();
		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		string m_Url, m_Method;
		Hash128 m_Hash;
		long m_Code;

		public DownloadHandler downloadHandler { get; private set; }
		public string error { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get { return m_Code >= 400; } }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest { m_Url = uri, m_Method = "GET", downloadHandler = new DownloadHandler() }; }
		public static UnityWebRequest Head(string uri) { return new UnityWebRequest { m_Url = uri, m_Method = "HEAD" }; }
		public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
		{
			// The cache keys a bundle by the last segment of its URL; crc is not checked.
			string path = uri.Split('?', '#')[0];
			return new UnityWebRequest { m_Url = uri, m_Method = "GET", m_Hash = hash, downloadHandler = new DownloadHandlerAssetBundle(path.Substring(path.LastIndexOf('/') + 1)) };
		}

		public string GetResponseHeader(string name)
		{
			string value;
			return m_Headers.TryGetValue(name, out value) ? value : null;
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation { webRequest = this };
			DownloadHandlerAssetBundle bundle = downloadHandler as DownloadHandlerAssetBundle;
			string cachePath = bundle == null ? null : Caching.PathOf(bundle.m_BundleName, m_Hash);
			Task.Run(async () =>
			{
				try { await Run(cachePath); }
				catch (Exception)
				{
					isNetworkError = true;
					error = "Cannot connect to destination host";
				}
				op.m_Done = true;
			});
			return op;
		}

		async Task Run(string cachePath)
		{
			byte[] data;
			if (cachePath != null && File.Exists(cachePath))
			{
				downloadHandler.m_Data = File.ReadAllBytes(cachePath);
				return;
			}
			if (m_Url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
				data = File.ReadAllBytes(new Uri(m_Url).LocalPath);
			else
			{
				using (HttpResponseMessage response = await s_Client.SendAsync(new HttpRequestMessage(new HttpMethod(m_Method), m_Url)))
				{
					foreach (var h in response.Headers) m_Headers[h.Key] = string.Join(", ", h.Value);
					foreach (var h in response.Content.Headers) m_Headers[h.Key] = string.Join(", ", h.Value);
					data = await response.Content.ReadAsByteArrayAsync();
					m_Code = (long)response.StatusCode;
					if (m_Code >= 400)
					{
						// On an HTTP error the body is dropped and downloadHandler.text stays
						// null, while Unity still fills it with the response body.
						error = "HTTP/1.1 " + m_Code + " " + response.ReasonPhrase;
						return;
					}
				}
			}
			if (cachePath != null)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
				File.WriteAllBytes(cachePath, data);
			}
			if (downloadHandler != null) downloadHandler.m_Data = data;
		}

		/// <summary>
		/// This does nothing here; Unity's Dispose aborts a request that is still running and frees
		/// its resources.
		/// </summary>
		public void Dispose() { }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class DownloadHandler
	{
		internal byte[] m_Data;
		public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }
	}

	public sealed class DownloadHandlerAssetBundle : DownloadHandler
	{
		internal readonly string m_BundleName;
		AssetBundle m_Bundle;

		internal DownloadHandlerAssetBundle(string bundleName) { m_BundleName = bundleName; }

		/// <summary>Made on the main thread from the bytes received; null when the request failed.</summary>
		public static AssetBundle GetContent(UnityWebRequest www)
		{
			DownloadHandlerAssetBundle handler = (DownloadHandlerAssetBundle)www.downloadHandler;
			if (handler.m_Data != null && ReferenceEquals(handler.m_Bundle, null))
				handler.m_Bundle = new AssetBundle(handler.m_BundleName, handler.text);
			return handler.m_Bundle;
		}
	}
}
