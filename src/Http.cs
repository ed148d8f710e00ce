using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Transport to the game server: each request is a JSON object POSTed to ServerAPI.ServerUrl +
/// method, holding the player's template (id, device) and the call's values. The request runs on a
/// background task; the reply reaches its callback on the main thread, in the next frame, from the
/// Update of the hidden "Http" object (it waits there for the requests still in flight, at most
/// Timeout seconds). A request that fails raises OnFail instead of its callback.
/// </summary>
public class Http : MonoBehaviour
{
	/// <summary>
	/// Seconds a request may take before it counts as failed.
	/// </summary>
	public static float Timeout = 10f;

	public static event Action OnFail;

	private static Http instance;

	private static readonly HttpClient client = new HttpClient();

	private Dictionary<string, object> template;

	private readonly List<Request> pending = new List<Request>();

	private class Request
	{
		public string method;
		public Task<string> task;
		public Action<JSONObject> callback;
		public Action onError;
		public bool reportFail;
	}

	public static Http Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject o = new GameObject("Http");
				DontDestroyOnLoad(o);
				instance = o.AddComponent<Http>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Takes the signed-in player's id (or the last server login) and the device id as the fields
	/// every request carries.
	/// </summary>
	public void SetTemplate()
	{
		string sid = FB.UserId;
		if (string.IsNullOrEmpty(sid))
		{
			sid = Main.user.lastLoginId;
		}
		template = new Dictionary<string, object>();
		template.Add("sid", sid);
		template.Add("device", SystemInfo.deviceUniqueIdentifier);
	}

	/// <summary>
	/// Sends one request. reportFail false keeps a failure quiet (only logged); onError runs on a
	/// failure before OnFail.
	/// </summary>
	public void Send(string method, Dictionary<string, object> values, Action<JSONObject> callback, bool reportFail = true, Action onError = null)
	{
		if (template == null)
		{
			SetTemplate();
		}
		Dictionary<string, object> body = new Dictionary<string, object>(template);
		foreach (KeyValuePair<string, object> pair in values)
		{
			body[pair.Key] = pair.Value;
		}

		Request request = new Request();
		request.method = method;
		request.callback = callback;
		request.onError = onError;
		request.reportFail = reportFail;
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			request.task = System.Threading.Tasks.Task.FromException<string>(new HttpRequestException("no internet"));
		}
		else
		{
			request.task = Post(ServerAPI.ServerUrl + method, JsonSerializer.Serialize(body));
		}
		pending.Add(request);
	}

	private static async Task<string> Post(string url, string json)
	{
		using (CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(Timeout)))
		{
			HttpResponseMessage response = await client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"), cts.Token).ConfigureAwait(false);
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
		}
	}

	private void Update()
	{
		// Replies are handed over one at a time and taken off the list first, so requests made by a
		// callback go out with the next frame, and a callback that throws leaves the rest for then.
		int count = pending.Count;
		while (count-- > 0 && pending.Count > 0)
		{
			Request request = pending[0];
			pending.RemoveAt(0);
			JSONObject reply = null;
			try
			{
				reply = new JSONObject(request.task.GetAwaiter().GetResult());
			}
			catch (Exception ex)
			{
				Debug.LogError("Http " + request.method + " failed: " + ex.Message);
			}
			if (reply != null && !reply.IsNull)
			{
				if (request.callback != null)
				{
					request.callback(reply);
				}
			}
			else
			{
				if (request.onError != null)
				{
					request.onError();
				}
				if (request.reportFail && OnFail != null)
				{
					OnFail();
				}
			}
		}
	}
}
