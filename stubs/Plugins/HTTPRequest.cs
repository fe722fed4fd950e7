// Stand-in for the HTTP library (namespace HTTP: Request and its Response): real HTTP through
// HttpWebRequest; Send returns with the answer in (the headless player's frames wait for the
// network, so a run goes the same on a busy machine); `response` stays null when the transport
// fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace HTTP
{
	public class Response
	{
		readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		internal Response(HttpWebResponse res)
		{
			status = (int)res.StatusCode;
			foreach(string key in res.Headers.AllKeys){ headers[key] = res.Headers[key]; }
			using(Stream s = res.GetResponseStream())
			using(MemoryStream m = new MemoryStream())
			{
				s.CopyTo(m);
				bytes = m.ToArray();
			}
			Text = Encoding.UTF8.GetString(bytes);
		}

		public int status { get; private set; }
		public byte[] bytes { get; private set; }
		public string Text { get; private set; }

		public string GetHeader(string name)
		{
			string v;
			return headers.TryGetValue(name, out v) ? v : null;
		}
	}

	public class Request
	{
		readonly string method;
		readonly string uri;
		readonly byte[] bytes;
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		bool done;

		public Request(string method, string uri) : this(method, uri, null) { }

		public Request(string method, string uri, byte[] bytes)
		{
			this.method = method.ToUpperInvariant();
			this.uri = uri;
			this.bytes = bytes;
		}

		public Response response { get; private set; }
		public bool isDone { get { return done; } }

		public void AddHeader(string name, string value) { headers[name] = value; }

		/// <summary>
		/// Returns only after the whole exchange, with isDone already true, unlike the library,
		/// which runs the request on a worker thread and returns at once.
		/// </summary>
		public void Send()
		{
			Run();
		}

		void Run()
		{
			try
			{
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri);
				req.Method = method;
				req.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
				foreach(var h in headers)
				{
					if(string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)){ req.ContentType = h.Value; }
					else { req.Headers[h.Key] = h.Value; }
				}
				if(bytes != null)
				{
					using(Stream s = req.GetRequestStream()){ s.Write(bytes, 0, bytes.Length); }
				}
				try
				{
					using(HttpWebResponse res = (HttpWebResponse)req.GetResponse()){ response = new Response(res); }
				}
				catch(WebException e)
				{
					HttpWebResponse res = e.Response as HttpWebResponse;
					if(res == null){ throw; }
					using(res){ response = new Response(res); }
				}
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogWarning("HTTP " + method + " " + uri + ": " + e.Message);
				response = null;
			}
			done = true;
		}
	}
}
