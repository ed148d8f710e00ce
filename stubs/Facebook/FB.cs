// Stand-in for the Facebook SDK's static entry point (global FB): a sign-in stand-in, not a rebuild.
// Init answers at once; Login signs in the local player described in the stand-in data file
// (Facebook/profile.json beside the program, path in FB.ProfilePath), and the sign-in is kept, as the
// SDK keeps its login, in a file beside the save until Logout, so Init of a later launch finds the
// player signed in; API answers the Graph-style
// JSON of that profile, its pictures' paths resolved against the game server stand-in's address,
// which serves them; AppRequest, AppEvents and ActivateApp record what was sent and log it.
using System;
using System.Collections.Generic;
using System.IO;
using Facebook;
using UnityEngine;

public class FB
{
	/// <summary>
	/// One app request sent through AppRequest.
	/// </summary>
	public class AppRequestRecord
	{
		public string message;
		public string[] to;
		public string data;
		public string title;
	}

	/// <summary>
	/// Setting: the stand-in profile file read at each Login.
	/// </summary>
	public static string ProfilePath = Path.Combine(AppContext.BaseDirectory, "Facebook", "profile.json");

	/// <summary>
	/// The kept sign-in (the signed-in player's id), beside the save.
	/// </summary>
	public static string LoginPath
	{
		get { return PlayerPrefs.FilePath + ".facebook"; }
	}

	/// <summary>
	/// Every app request sent, in order.
	/// </summary>
	public static List<AppRequestRecord> AppRequests = new List<AppRequestRecord>();

	/// <summary>
	/// How many times ActivateApp was called.
	/// </summary>
	public static int ActivateAppCalls;

	private static bool loggedIn;
	private static string userId = string.Empty;
	private static JSONObject profile;
	private static int requestCount;

	public static bool IsLoggedIn
	{
		get { return loggedIn; }
	}

	public static string UserId
	{
		get { return userId; }
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		Debug.Log("[FB] init");
		if (File.Exists(LoginPath))
		{
			profile = new JSONObject(File.ReadAllText(ProfilePath));
			userId = File.ReadAllText(LoginPath);
			loggedIn = true;
			Debug.Log("[FB] signed in as " + userId + " since the last launch");
		}
		if (onInitComplete != null)
		{
			onInitComplete();
		}
	}

	public static void ActivateApp()
	{
		ActivateAppCalls++;
		Debug.Log("[FB] activate app");
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		FBResult result;
		JSONObject read = File.Exists(ProfilePath) ? new JSONObject(File.ReadAllText(ProfilePath)) : new JSONObject();
		if (read.HasField("id"))
		{
			profile = read;
			loggedIn = true;
			userId = profile["id"].str;
			File.WriteAllText(LoginPath, userId);
			JSONObject answer = new JSONObject();
			answer.AddField("user_id", userId);
			answer.AddField("access_token", "standin-token-" + userId);
			answer.AddField("granted_permissions", scope ?? string.Empty);
			result = new FBResult(answer.ToString());
			Debug.Log("[FB] logged in as " + userId);
		}
		else
		{
			result = new FBResult(string.Empty, "No stand-in profile at " + ProfilePath);
			Debug.Log("[FB] login failed: " + result.Error);
		}
		if (callback != null)
		{
			callback(result);
		}
	}

	public static void Logout()
	{
		loggedIn = false;
		userId = string.Empty;
		profile = null;
		File.Delete(LoginPath);
		Debug.Log("[FB] logged out");
	}

	/// <summary>
	/// Answers the signed-in player's profile, friends and invitable friends, whatever the query.
	/// </summary>
	public static void API(string query, HttpMethod method, FacebookDelegate callback = null)
	{
		FBResult result;
		if (!loggedIn)
		{
			result = new FBResult(string.Empty, "Not logged in");
		}
		else
		{
			JSONObject me = Person(profile);
			me.AddField("friends", People(profile["friends"]));
			me.AddField("invitable_friends", People(profile["invitable_friends"]));
			result = new FBResult(me.ToString());
		}
		Debug.Log("[FB] API " + query + (result.Error != null ? " error: " + result.Error : string.Empty));
		if (callback != null)
		{
			callback(result);
		}
	}

	public static void AppRequest(string message, OGActionType actionType, string objectId, string[] to, string data = "", string title = "", FacebookDelegate callback = null)
	{
		AppRequestRecord record = new AppRequestRecord();
		record.message = message;
		record.to = to ?? new string[0];
		record.data = data;
		record.title = title;
		AppRequests.Add(record);
		requestCount++;
		Debug.Log("[FB] app request \"" + title + "\" to " + string.Join(",", record.to) + ": " + message);
		JSONObject answer = new JSONObject();
		answer.AddField("request", "standin-request-" + requestCount);
		JSONObject recipients = new JSONObject(JSONObject.Type.ARRAY);
		foreach (string id in record.to)
		{
			JSONObject one = new JSONObject(JSONObject.Type.STRING);
			one.str = id;
			recipients.list.Add(one);
		}
		answer.AddField("to", recipients);
		if (callback != null)
		{
			callback(new FBResult(answer.ToString()));
		}
	}

	/// <summary>
	/// One person in Graph form: id, name, first_name, last_name, picture.data.url (on the game server).
	/// </summary>
	private static JSONObject Person(JSONObject source)
	{
		JSONObject person = new JSONObject();
		person.AddField("id", Text(source, "id"));
		person.AddField("name", Text(source, "name"));
		person.AddField("first_name", Text(source, "first_name"));
		person.AddField("last_name", Text(source, "last_name"));
		JSONObject data = new JSONObject();
		data.AddField("url", new Uri(new Uri(GameServer.Url), Text(source, "picture")).ToString());
		JSONObject picture = new JSONObject();
		picture.AddField("data", data);
		person.AddField("picture", picture);
		return person;
	}

	private static JSONObject People(JSONObject source)
	{
		JSONObject list = new JSONObject(JSONObject.Type.ARRAY);
		if (source != null && source.list != null)
		{
			foreach (JSONObject item in source.list)
			{
				list.list.Add(Person(item));
			}
		}
		JSONObject wrapper = new JSONObject();
		wrapper.AddField("data", list);
		return wrapper;
	}

	private static string Text(JSONObject source, string field)
	{
		JSONObject value = source[field];
		return value == null || value.str == null ? string.Empty : value.str;
	}

	/// <summary>
	/// Stand-in for the SDK's app event logging: every event and purchase is recorded and logged.
	/// </summary>
	public class AppEvents
	{
		public class Entry
		{
			/// <summary>
			/// The event name, or "purchase" for LogPurchase.
			/// </summary>
			public string name;
			/// <summary>
			/// valueToSum for an event, the amount for a purchase.
			/// </summary>
			public float? value;
			/// <summary>
			/// The currency of a purchase, else null.
			/// </summary>
			public string currency;
			public Dictionary<string, object> parameters;
		}

		public static List<Entry> Logged = new List<Entry>();

		public static void LogEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			Record(logEvent, valueToSum, null, parameters);
		}

		public static void LogPurchase(float logPurchase, string currency = "USD", Dictionary<string, object> parameters = null)
		{
			Record("purchase", logPurchase, currency, parameters);
		}

		private static void Record(string name, float? value, string currency, Dictionary<string, object> parameters)
		{
			Entry entry = new Entry();
			entry.name = name;
			entry.value = value;
			entry.currency = currency;
			entry.parameters = parameters;
			Logged.Add(entry);
			List<string> parts = new List<string>();
			if (parameters != null)
			{
				foreach (KeyValuePair<string, object> pair in parameters)
				{
					parts.Add(pair.Key + "=" + pair.Value);
				}
			}
			Debug.Log("[FB] app event " + name + (value.HasValue ? " " + value.Value + (currency != null ? " " + currency : string.Empty) : string.Empty) + " {" + string.Join(", ", parts) + "}");
		}
	}
}
