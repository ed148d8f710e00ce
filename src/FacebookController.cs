/*
 * Connects the player to Facebook and then to the game server. Login either initializes the SDK,
 * shows the login dialog or goes straight to fetching the profile. Every successful path ends in
 * GetFriends, whose Graph response LoadData turns into FacebookInterface entities. CallServer then
 * builds the friend-ID and score lists and chains the server calls. Completion is counted through
 * Success, which raises onConnectSuccess only after three separate steps report in. The remaining
 * public methods log app events, but only while the user is marked logged on, or send app
 * requests.
 */
using Facebook;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;

public class FacebookController
{
	public delegate void Callback();

	private Dictionary<string, object> profile;

	/// <summary>
	/// Set as soon as Login calls FB.Init, not when initialization finishes; Logout clears it so
	/// the next Login runs FB.Init again.
	/// </summary>
	private bool isInitialized;

	public bool wasNotifiedNetwork;

	public string lastResponse = string.Empty;

	private string status = "Ready";

	private string meQueryString = "/v2.5/me?fields=id,name,last_name,first_name,picture.width(128).height(128),friends.limit(100).fields(name,last_name,first_name,id,picture.width(128).height(128)),invitable_friends.limit(100).fields(name,first_name,last_name,id,picture.width(128).height(128))";

	public string sidsPlaying = string.Empty;

	private string scores = string.Empty;

	private int mobile = 1;

	public string currentPlace = "default";

	/// <summary>
	/// Matches IDs made only of digits; only friends whose Id passes this go into sidsPlaying.
	/// </summary>
	private Regex isOnServer = new Regex("^\\d+$");

	/// <summary>
	/// One flag per server loading step: Success(n) sets slot n-1, and CallServer replaces the
	/// array before each new StartGame.
	/// </summary>
	private bool[] loadingProcessing = new bool[3];

	public bool isConnectedToInternet = true;

	public bool lastIsConnectedToInternet = true;

	/// <summary>
	/// Both events start with an empty handler so they can be invoked without a null check when
	/// nothing else has subscribed.
	/// </summary>
	public static event Callback onConnectSuccess = () =>
	{
	};

	public static event Callback onConnectCanceled = () =>
	{
	};

	public event Action OnInternetChecked;

	public void Initialize()
	{
		try
		{
			FB.Init(InitializeSuccess, OnHideUnity, null);
		}
		catch (Exception ex)
		{
			Debug.Log(ex);
		}
	}

	public void InitializeSuccess()
	{
		isInitialized = true;
		Debug.Log("Facebook initialized succesfully");
		Welcome.Instance.OnInitialize();
		// Only the key's presence is checked, so ActivateApp runs once per install whatever value
		// is stored.
		if (!PlayerPrefs.HasKey("installFB"))
		{
			FB.ActivateApp();
			PlayerPrefs.SetInt("installFB", 0);
		}
	}

	public void Login()
	{
		if (IsConnectionToServerOk())
		{
			// When the SDK isn't initialized, OnInitComplete continues the flow (login dialog or
			// friend fetch) after FB.Init finishes.
			if (!isInitialized)
			{
				try
				{
					FB.Init(OnInitComplete, OnHideUnity, null);
				}
				catch (Exception ex)
				{
					status = ex.Message;
					return;
				}
				isInitialized = true;
			}
			else if (!FB.IsLoggedIn)
			{
				FB.Login("email,publish_actions,user_friends", LoginCallback);
			}
			else
			{
				GetFriends();
			}
		}
		else
		{
			// With no reachability, cancel listeners are told first and then the alert is shown.
			FacebookController.onConnectCanceled();
			Alert.Instance.ShowMessage(Localization.t("no_internet"), string.Empty, null);
		}
	}

	/// <summary>
	/// Checks only device reachability, not the server itself. The previous result is kept in
	/// lastIsConnectedToInternet, and wasNotifiedNetwork is cleared whenever the state flips, so
	/// each change can be announced again.
	/// </summary>
	public bool IsConnectionToServerOk()
	{
		lastIsConnectedToInternet = isConnectedToInternet;
		isConnectedToInternet = false;
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			isConnectedToInternet = true;
		}
		if (lastIsConnectedToInternet != isConnectedToInternet)
		{
			wasNotifiedNetwork = false;
		}
		return isConnectedToInternet;
	}

	/// <summary>
	/// Returns a non-empty string when any response arrives within the 3000 ms timeout and an empty
	/// string on any exception. HttpWebRequest raises WebException for error status codes, so those
	/// also yield an empty string.
	/// </summary>
	public string GetHtmlFromUri(string resource)
	{
		HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(resource);
		httpWebRequest.Timeout = 3000;
		try
		{
			using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
			{
				Debug.Log(httpWebResponse.StatusCode);
				return "sucess";
			}
		}
		catch (Exception ex)
		{
			Debug.Log(ex);
			return string.Empty;
		}
	}

	internal void Logout()
	{
		FB.Logout();
		Main.user.isLoggedOn = false;
		// Clearing startGameCalled lets the next CallServer issue StartGame again.
		isInitialized = false;
		ServerAPI.startGameCalled = false;
		Debug.Log("logged out");
	}

	private void OnInitComplete()
	{
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		if (!FB.IsLoggedIn)
		{
			FB.Login("email,publish_actions,user_friends", LoginCallback);
		}
		else
		{
			GetFriends();
		}
		status = "Friend Selector called";
	}

	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}

	private void LoginCallback(FBResult result)
	{
		// An SDK error is only logged; neither connect event fires in that case.
		if (result.Error != null)
		{
			Debug.Log("Error Response:\n" + result.Error);
		}
		else if (!FB.IsLoggedIn)
		{
			FacebookController.onConnectCanceled();
			Debug.Log("Login cancelled by Player");
		}
		else
		{
			Debug.Log("Login was successful!");
			GetFriends();
			// The level reported is one past the number of entries in levelsHistory.
			EventAnalysis.flurryController.Events(EventAnalysis._FBConnect_Success, "level", (Main.user.levelsHistory.Count + 1).ToString(), "place", currentPlace);
			MeltaviaTrackingController.SendFBLogin(FB.UserId);
		}
	}

	private void GetFriends()
	{
		FB.API(meQueryString, HttpMethod.GET, APICallback);
	}

	private void APICallback(FBResult result)
	{
		if (result.Error != null)
		{
			// Errors accumulate in lastResponse; nothing here clears it.
			lastResponse = lastResponse + "\nError: " + result.Error;
			Debug.Log(result.Error);
		}
		else
		{
			Debug.Log("\nNo Errors");
			LoadData(result.Text);
		}
	}

	private void LoadData(string text)
	{
		// Fills myself from the profile and replaces the friends list with a new one, so a
		// repeated fetch does not duplicate friends.
		profile = FacebookUtils.DeserializeJSONProfile(text);
		FacebookInterface.Instance.myself = ConvertObjectToEntity(profile);
		List<object> friends = FacebookUtils.DeserializeJSONFriends(text);
		Debug.Log("\nFriends converted, trying to save");
		FacebookInterface.Instance.friends = new List<FacebookEntity>();
		foreach (object item in friends)
		{
			FacebookInterface.Instance.friends.Add(ConvertObjectToEntity(item));
		}
		Debug.Log("\nFriends saved");
		CallServer();
	}

	private void CallServer()
	{
		// Removing before adding keeps exactly one Success subscription however many times
		// CallServer runs.
		ServerData.onStartInitializeSuccess -= Success;
		ServerData.onStartInitializeSuccess += Success;
		Http.Instance.SetTemplate();
		// Example: with episodeEndLevels[unlockedEpisodes.Count] equal to 30 and 32 history
		// entries, only the entry at index 30 is removed. When the history length equals
		// LEVELS_COUNT, nothing is removed.
		if (Main.user.levelsHistory.Count != GameConfig.LEVELS_COUNT && Main.user.levelsHistory.Count > Map.Instance.episodeEndLevels[Main.user.unlockedEpisodes.Count])
		{
			Main.user.levelsHistory.RemoveAt(Map.Instance.episodeEndLevels[Main.user.unlockedEpisodes.Count]);
		}
		// Builds a comma list of digit-only friend IDs: "123", "abc", "456" gives "123,456". The
		// last comma is trimmed, and an empty list stays empty.
		sidsPlaying = string.Empty;
		foreach (FacebookEntity friend in FacebookInterface.Instance.friends)
		{
			if (isOnServer.IsMatch(friend.Id))
			{
				sidsPlaying = sidsPlaying + friend.Id + ",";
			}
		}
		if (sidsPlaying != string.Empty)
		{
			sidsPlaying = sidsPlaying.Remove(sidsPlaying.Length - 1, 1);
		}
		scores = string.Empty;
		foreach (long level in Main.user.levelsHistory)
		{
			// Each level value is cast to int before being joined the same way.
			int current = (int)level;
			scores = scores + current + ",";
		}
		if (scores != string.Empty)
		{
			scores = scores.Remove(scores.Length - 1, 1);
		}
		// The ID and score strings are rebuilt even when StartGame was already called; only the
		// server requests are skipped.
		if (ServerAPI.startGameCalled)
		{
			return;
		}
		loadingProcessing = new bool[3];
		// The server calls are chained: the friends request is sent only after StartGame answers,
		// and the unlock request only after the friends are added.
		ServerAPI.StartGame(delegate(JSONObject obj)
		{
			ServerData.StartGame(obj);
			ServerData.AddNotified(obj);
			ServerAPI.GetFriends(delegate(JSONObject js)
			{
				ServerData.AddFriends(js);
				ServerAPI.GetUnlock(ServerData.AddUnlockUsers);
			}, sidsPlaying, 0, "all");
		}, mobile, null, string.Empty, string.Empty);
	}

	/// <summary>
	/// Valid step numbers are 1 to 3, and login completes only when all three slots are true.
	/// Example: calls with 1 and then 3 return early, and a later call with 2 completes it.
	/// </summary>
	private void Success(int param)
	{
		loadingProcessing[param - 1] = true;
		foreach (bool stepDone in loadingProcessing)
		{
			if (!stepDone)
			{
				return;
			}
		}
		Main.user.isLoggedOn = true;
		// The first-connect gift is granted once: the flag is cleared and saved before
		// onConnectSuccess fires.
		if (Main.user.firstConnect)
		{
			Debug.Log("Нou received a gift");
			Main.user.firstConnect = false;
			GameEvents.OnFirstConnect();
			LocalStorage.Save(false);
		}
		FacebookController.onConnectSuccess();
	}

	private FacebookEntity ConvertObjectToEntity(object friend)
	{
		// Expects the Graph JSON shape with id, name, last_name, first_name and picture.data.url;
		// a missing key or a different type throws.
		Dictionary<string, object> fields = (Dictionary<string, object>)friend;
		string name = (string)fields["name"];
		FacebookEntity facebookEntity = new FacebookEntity();
		facebookEntity.Id = fields["id"].ToString();
		facebookEntity.LastName = fields["last_name"].ToString();
		facebookEntity.FirstName = fields["first_name"].ToString();
		Dictionary<string, object> picture = (Dictionary<string, object>)fields["picture"];
		Dictionary<string, object> pictureData = (Dictionary<string, object>)picture["data"];
		facebookEntity.ImageUrl = (string)pictureData["url"];
		return facebookEntity;
	}

	public void EnterGame()
	{
		// Like the other event methods below, this logs nothing unless Main.user.isLoggedOn is
		// set, which Success sets and Logout clears.
		if (Main.user.isLoggedOn)
		{
			FB.AppEvents.LogEvent("enter_game");
			Debug.Log("Facebook EnterDame method successed\n");
		}
	}

	public void LevelFailed(int lvl = 0)
	{
		if (Main.user.isLoggedOn)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("lvl", lvl);
			FB.AppEvents.LogEvent("level_failed", null, parameters);
			Debug.Log("Facebook LevelFailed method successed\n");
		}
	}

	public void SendEvent(string name_event, Dictionary<string, object> data)
	{
		if (Main.user.isLoggedOn)
		{
			FB.AppEvents.LogEvent(name_event, null, data);
		}
	}

	public void SendPurchase(float cost, string currency, Dictionary<string, object> data)
	{
		if (Main.user.isLoggedOn)
		{
			FB.AppEvents.LogPurchase(cost, currency, data);
		}
	}

	public void MainMenu()
	{
		if (Main.user.isLoggedOn)
		{
			FB.AppEvents.LogEvent("main_menu");
			Debug.Log("Facebook MainMenu method successed\n");
		}
	}

	public void SendNotifications(string DirectRequestTo)
	{
		Debug.Log("SendNotifications method called");
		// DirectRequestTo is a comma-separated ID list, the same shape as sidsPlaying.
		FB.AppRequest(Localization.t("direct_request_message"), null, null, DirectRequestTo.Split(','), string.Empty, Localization.t("direct_request_title"), SendedNotificationResponse);
	}

	private void SendedNotificationResponse(FBResult result)
	{
		Debug.Log("SendedNotificationResponse");
		if (result.Error != null)
		{
			lastResponse = lastResponse + "\nError: " + result.Error;
			Debug.LogError(result.Error);
			Debug.LogError(result.Text);
		}
		else
		{
			Debug.LogError("\nNotification sended" + result.Text);
		}
	}
}
