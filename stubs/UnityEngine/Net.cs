// Stand-in for the Unity engine (not Unity itself): Ping and WWW.
// Ping never contacts the address the game names: it pings the host in the setting Player.PingHost (127.0.0.1 unless set).
// WWW does a real fetch: http(s) through HttpClient, file:// and plain paths from the disk.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class Ping
	{
		readonly Task<long> m_Task;
		public string ip { get; }
		public Ping(string address)
		{
			ip = address;
			string host = Player.PingHost;
			m_Task = Task.Run(() =>
			{
				try
				{
					using var p = new System.Net.NetworkInformation.Ping();
					var r = p.Send(host, 1000);
					return r.Status == System.Net.NetworkInformation.IPStatus.Success ? r.RoundtripTime : -1L;
				}
				catch (Exception) { return -1L; }
			});
		}
		public bool isDone => m_Task.IsCompleted;
		public int time => m_Task.IsCompleted ? (int)m_Task.Result : -1;
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<byte[]> m_Task;
		string m_Error;
		public string url { get; }
		public WWW(string url)
		{
			this.url = url;
			m_Task = Task.Run(async () =>
			{
				try
				{
					if (url.StartsWith("http://") || url.StartsWith("https://"))
					{
						var r = await s_Client.GetAsync(url);
						if (!r.IsSuccessStatusCode) { m_Error = (int)r.StatusCode + " " + r.ReasonPhrase; return null; }
						return await r.Content.ReadAsByteArrayAsync();
					}
					return File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
				}
				catch (Exception e) { m_Error = e.Message; return null; }
			});
		}
		public bool isDone => m_Task.IsCompleted;
		public string error { get { Wait(); return m_Error; } }
		public byte[] bytes { get { Wait(); return m_Task.Result ?? new byte[0]; } }
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
		void Wait() { try { m_Task.Wait(); } catch (AggregateException) { } }
		public void Dispose() { }
	}
}
