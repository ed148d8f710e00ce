// Stand-in for the small HTTP helper library used by src/FreeMyApps.cs: a GET over HttpClient.
// The callback runs on the engine frame after the request completes, with status 0 on failure.
using System;
using System.Net.Http;
using System.Threading.Tasks;

public class HTTPRequest
{
	public class HTTPResponse
	{
		public int status;
		public string text;
	}

	private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

	public static HTTPRequest CreateRequest()
	{
		return new HTTPRequest();
	}

	public void Get(string url, Action<HTTPResponse> callback)
	{
		NextFrame runner = NextFrame.Runner;
		Task.Run(async () =>
		{
			HTTPResponse response = new HTTPResponse();
			try
			{
				using (HttpResponseMessage message = await client.GetAsync(url))
				{
					response.status = (int)message.StatusCode;
					response.text = await message.Content.ReadAsStringAsync();
				}
			}
			catch (Exception)
			{
				response.status = 0;
			}
			if (callback != null)
			{
				runner.Enqueue(() => callback(response));
			}
		});
	}
}
