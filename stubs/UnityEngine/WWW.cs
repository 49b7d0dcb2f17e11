// Stand-in for Unity's WWW: makes the real HTTP request, to the server named by the setting
// GAME_SERVER (default http://127.0.0.1:8642), keeping the URL's path and query. No run reaches the
// addresses that the code names. The request completes before the constructor returns, so runs repeat.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_pClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle { get { return error == null ? new AssetBundle() : null; } }

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				HttpResponseMessage res = form == null
					? s_pClient.GetAsync(Redirect(url)).GetAwaiter().GetResult()
					: s_pClient.PostAsync(Redirect(url), new FormUrlEncodedContent(form.m_pFields)).GetAwaiter().GetResult();
				bytes = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		/// <summary>The URL's path and query on the server that GAME_SERVER names.</summary>
		public static string Redirect(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrEmpty(server)) server = "http://127.0.0.1:8642";
			Uri u;
			string rest = Uri.TryCreate(url, UriKind.Absolute, out u) && (u.Scheme == "http" || u.Scheme == "https") ? u.PathAndQuery : "/" + url.TrimStart('/');
			return server.TrimEnd('/') + rest;
		}

		public void Dispose() { }
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_pFields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_pFields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	/// <summary>Stand-in for an asset bundle: the bundles are art and never were in the files, so its
	/// loads give blank objects: a blank texture by name, as the one bundle the game loads by name
	/// (an event's banner) is read as a texture.</summary>
	public class AssetBundle : Object
	{
		public Object Load(string name) { return new Texture2D(1, 1) { name = name }; }
		public Object Load(string name, Type type) { return Resources.Load(name, type) ?? new GameObject(name, true); }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
	}
}
