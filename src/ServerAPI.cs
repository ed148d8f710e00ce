using System;
using System.Collections.Generic;

/// <summary>
/// Calls of the game server. Each one is sent through Http to ServerUrl + its own name with the
/// player's id and the call's values; the reply JSON goes to the callback on the main thread. Every
/// reply carries "coins", the player's ruby balance on the server.
/// </summary>
public static class ServerAPI
{
	/// <summary>
	/// The server address (ends with "/"); the start and the tests point it at the server they run.
	/// </summary>
	public static string ServerUrl = "http://127.0.0.1:8095/";

	/// <summary>
	/// Set once StartGame is sent; cleared again by a logout or when StartGame fails.
	/// </summary>
	public static bool startGameCalled;

	/// <summary>
	/// Opens the session. The local ruby balance is sent as "coins" and becomes the balance of a
	/// player the server does not know yet. The reply holds the balance and the player's messages.
	/// </summary>
	public static void StartGame(Action<JSONObject> callback, int mobile, string a, string b, string c)
	{
		startGameCalled = true;
		Dictionary<string, object> values = new Dictionary<string, object>();
		values.Add("mobile", mobile);
		values.Add("a", a);
		values.Add("b", b);
		values.Add("c", c);
		values.Add("coins", Main.user.ruby);
		Http.Instance.Send("StartGame", values, callback, true, () => startGameCalled = false);
	}

	/// <summary>
	/// sids: comma-separated ids of the friends to look up. The reply's "friends" lists those known
	/// to the server with their level scores.
	/// </summary>
	public static void GetFriends(Action<JSONObject> callback, string sids, int type, string filter)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values.Add("sids", sids);
		values.Add("type", type);
		values.Add("filter", filter);
		Http.Instance.Send("GetFriends", values, callback);
	}

	/// <summary>
	/// The reply's "list" holds the ids of the friends who answered the player's unlock request.
	/// </summary>
	public static void GetUnlock(Action<JSONObject> callback)
	{
		Http.Instance.Send("GetUnlock", new Dictionary<string, object>(), callback);
	}

	public static void SyncCoin(Action<JSONObject> callback)
	{
		Http.Instance.Send("SyncCoin", new Dictionary<string, object>(), callback);
	}

	/// <summary>
	/// Adds delta (negative to spend) to the server balance; the reply's "coins" is the new total.
	/// Delta 0 pushes the local balance ("coins"), which the callers have already charged.
	/// </summary>
	public static void SaveBalance(Action<JSONObject> callback, int delta)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values.Add("delta", delta);
		values.Add("coins", Main.user.ruby);
		Http.Instance.Send("SaveBalance", values, callback);
	}

	/// <summary>
	/// levels: the player's level scores, comma-separated, in level order.
	/// </summary>
	public static void SaveLevelProgress(Action<JSONObject> callback, int type, string levels, string a, string b)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values.Add("type", type);
		values.Add("levels", levels);
		values.Add("a", a);
		values.Add("b", b);
		Http.Instance.Send("SaveLevelProgress", values, callback);
	}

	/// <summary>
	/// Records the purchase of a shop item or group. The callers have already paid on the device, so
	/// the balance left ("coins") is sent along and kept by the server.
	/// </summary>
	public static void BuyItems(Action<JSONObject> callback, int itemId)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values.Add("item", itemId);
		values.Add("coins", Main.user.ruby);
		Http.Instance.Send("BuyItems", values, callback);
	}

	/// <summary>
	/// listJson: {"list":["id",...]}; type 0 asks for a life, 1 asks for an episode unlock, 2 sends
	/// a life.
	/// </summary>
	public static void SendNotified(Action<JSONObject> callback, string listJson, int type)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values.Add("list", listJson);
		values.Add("type", type);
		Http.Instance.Send("SendNotified", values, callback);
	}

	/// <summary>
	/// Accepts the message with this id (a gift, or a friend's request, which is answered).
	/// </summary>
	public static void AcceptGift(Action<JSONObject> callback, int id)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values.Add("id", id);
		Http.Instance.Send("AcceptGift", values, callback);
	}

	/// <summary>
	/// Tells the server the friends' help opened the episode ending before level.
	/// </summary>
	public static void UnlockForFriend(int level, int type)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values.Add("level", level);
		values.Add("type", type);
		Http.Instance.Send("UnlockForFriend", values, ServerData.test);
	}
}
