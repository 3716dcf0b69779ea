// Stand-in for the Unity engine's WWW and WWWForm: real HTTP (GET, or POST of the form) on
// HttpWebRequest through the proxy that http_proxy names; error is null on success. The host
// waits for a request in flight at the start of the next frame, so a request takes a frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<string> fields = new List<string>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? string.Empty));
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields.ToArray())); } }
	}

	public class WWW : IDisposable
	{
		readonly ManualResetEvent finished = new ManualResetEvent(false);
		volatile bool done;
		byte[] body = new byte[0];

		public string url { get; private set; }
		public string error { get; private set; }

		public WWW(string url) : this(url, (byte[])null) { }

		public WWW(string url, WWWForm form) : this(url, form.data) { }

		public WWW(string url, byte[] postData)
		{
			this.url = url;
			Engine.requests.Add(this);
			ThreadPool.QueueUserWorkItem(_ => Fetch(postData));
		}

		void Fetch(byte[] postData)
		{
			try {
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				request.Timeout = 15000;
				request.KeepAlive = false;
				string proxy = Environment.GetEnvironmentVariable("http_proxy");
				if (!string.IsNullOrEmpty(proxy)) request.Proxy = new WebProxy(proxy);
				if (postData != null) {
					request.Method = "POST";
					request.ContentType = "application/x-www-form-urlencoded";
					request.ContentLength = postData.Length;
					using (Stream s = request.GetRequestStream()) s.Write(postData, 0, postData.Length);
				}
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) Read(response);
			} catch (WebException e) {
				HttpWebResponse response = e.Response as HttpWebResponse;
				if (response != null) {
					error = (int)response.StatusCode + " " + response.StatusDescription;
					using (response) Read(response);
				} else {
					error = e.Message;
				}
			} catch (Exception e) {
				error = e.Message;
			}
			done = true;
			finished.Set();
		}

		void Read(HttpWebResponse response)
		{
			using (MemoryStream m = new MemoryStream()) {
				response.GetResponseStream().CopyTo(m);
				body = m.ToArray();
			}
		}

		internal void WaitDone() { finished.WaitOne(20000); }

		public bool isDone { get { return done; } }

		public float progress { get { return done ? 1f : 0f; } }

		public byte[] bytes { get { return done ? body : new byte[0]; } }

		public string text { get { return done ? Encoding.UTF8.GetString(body) : string.Empty; } }

		/// <summary>
		/// Ignores the downloaded bytes and both flags and returns an empty clip, whereas Unity
		/// decodes the audio from the response.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD, bool stream) { return new AudioClip { name = Path.GetFileName(url) }; }

		/// <summary>
		/// Does nothing here, while Unity's Dispose aborts a download still running.
		/// </summary>
		public void Dispose() { }
	}
}
