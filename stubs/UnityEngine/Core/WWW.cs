// Stand-in for the Unity engine's WWW: a real HTTP GET through HttpClient on a background task; a coroutine yields on it until isDone.
// isDone waits for the download to end (as the game's Http waits for its requests in flight), so the
// frame a coroutine goes on in does not depend on the machine's speed.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly Task download;
		volatile bool done;
		byte[] data;
		string failure;
		Texture2D downloaded;

		public WWW(string url)
		{
			download = Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage response = await client.GetAsync(url))
					{
						byte[] body = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode)
						{
							failure = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
						data = body;
					}
				}
				catch (Exception e)
				{
					failure = e.Message;
				}
				done = true;
			});
		}

		public bool isDone { get { download.Wait(); return done; } }

		// Null while loading and after a successful request.
		public string error { get { return done ? failure : null; } }

		public byte[] bytes { get { return done ? data : null; } }

		public string text { get { return done && data != null ? Encoding.UTF8.GetString(data) : null; } }

		// A blank texture once the bytes arrived without error; null otherwise.
		public Texture2D texture
		{
			get
			{
				if (!done || failure != null || data == null) return null;
				if (downloaded == null)
				{
					downloaded = new Texture2D(128, 128);
				}
				return downloaded;
			}
		}
	}
}
