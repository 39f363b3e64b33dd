// Stands in for UnityEngine.WWW and WWWForm: file paths and file:// URLs are read from disk, http:// URLs are
// fetched (a form is posted), all at once; the request is done when the constructor returns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private static HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		private string m_strUrl;
		private string m_strFile;
		private byte[] m_aBytes = new byte[0];
		private string m_strError;
		private AssetBundle m_AssetBundle;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			m_strUrl = url;
			try
			{
				if (url.StartsWith("http://") || url.StartsWith("https://"))
					Fetch(form);
				else
				{
					m_strFile = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
					m_aBytes = File.ReadAllBytes(m_strFile);
				}
			}
			catch (Exception e)
			{
				m_strError = e.Message;
			}
		}

		private void Fetch(WWWForm form)
		{
			HttpResponseMessage response = form == null
				? s_Http.GetAsync(m_strUrl).GetAwaiter().GetResult()
				: s_Http.PostAsync(m_strUrl, new FormUrlEncodedContent(form.m_listFields)).GetAwaiter().GetResult();
			m_aBytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
			if (!response.IsSuccessStatusCode)
				m_strError = (int)response.StatusCode + " " + response.ReasonPhrase;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			// The cache is never consulted: every call reads or fetches again and only records the
			// url and version as cached, while Unity loads a bundle already cached at that version
			// without downloading it.
			WWW www = new WWW(url);
			if (www.error == null)
				Caching.s_setCached.Add(url + "#" + version);
			return www;
		}

		public static string EscapeURL(string s)
		{
			return EscapeURL(s, Encoding.UTF8);
		}

		public static string EscapeURL(string s, Encoding e)
		{
			return System.Web.HttpUtility.UrlEncode(s, e);
		}

		public string url
		{
			get { return m_strUrl; }
		}

		public bool isDone
		{
			get { return true; }
		}

		public string error
		{
			get { return m_strError; }
		}

		public byte[] bytes
		{
			get { return m_aBytes; }
		}

		public string text
		{
			get { return Engine.DecodeText(m_aBytes); }
		}

		// A bundle read from the file (or the downloaded bytes); its mainAsset is a TextAsset of them.
		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && m_strError == null)
					m_AssetBundle = m_strFile != null ? AssetBundle.CreateFromFile(m_strFile) : new AssetBundle(null, Path.GetFileName(m_strUrl), m_aBytes);
				return m_AssetBundle;
			}
		}

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(m_aBytes);
				return tex;
			}
		}

		public void Dispose()
		{
		}
	}

	public sealed class WWWForm
	{
		internal List<KeyValuePair<string, string>> m_listFields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			m_listFields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
	}
}
