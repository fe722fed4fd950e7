// Stand-in for the Unity engine: WWW and WWWForm doing real HTTP through HttpWebRequest (which
// honours the http_proxy setting); a WWW is made with its download done (the headless player's
// frames wait for the network).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly StringBuilder body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if(body.Length > 0){ body.Append('&'); }
			body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
	}

	public sealed class WWW : IDisposable
	{
		bool done;
		byte[] result;
		string failure;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, "application/x-www-form-urlencoded") { }

		WWW(string url, byte[] postData, string contentType)
		{
			this.url = url;
			Fetch(postData, contentType);
		}

		/// Asset bundles are not read by this stand-in: the download is made and the bundle is empty.
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done && result != null ? result : new byte[0]; } }
		public int size { get { return bytes.Length; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle { get { return done && failure == null ? new AssetBundle() : null; } }
		public void Dispose() { }

		void Fetch(byte[] postData, string contentType)
		{
			try
			{
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
				req.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
				if(postData != null)
				{
					req.Method = "POST";
					req.ContentType = contentType;
					using(Stream s = req.GetRequestStream()){ s.Write(postData, 0, postData.Length); }
				}
				using(HttpWebResponse res = (HttpWebResponse)req.GetResponse())
				{
					result = ReadAll(res.GetResponseStream());
				}
			}
			catch(WebException e)
			{
				HttpWebResponse res = e.Response as HttpWebResponse;
				failure = res != null ? (int)res.StatusCode + " " + res.StatusDescription : e.Message;
			}
			catch(Exception e)
			{
				failure = e.Message;
			}
			done = true;
		}

		internal static byte[] ReadAll(Stream s)
		{
			using(MemoryStream ms = new MemoryStream())
			{
				s.CopyTo(ms);
				return ms.ToArray();
			}
		}
	}
}
