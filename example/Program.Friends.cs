// The start's part for Facebook friends and the game server: host commands to take the device off
// and on line, and the sign-in state, friends, messages, the friends' pictures loaded and boosters
// the player has.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static partial class Program
{
	static partial void FriendsCommands(Dictionary<string, Func<string, string>> commands)
	{
		// The device loses / regains its connection (Application.internetReachability).
		commands["offline"] = arg => { Engine.InternetReachable = false; return ""; };
		commands["online"] = arg => { Engine.InternetReachable = true; return ""; };
	}

	static partial void PrintFriends(StringBuilder sb)
	{
		sb.AppendLine("facebook: " + (global::Main.user.isLoggedOn ? FB.UserId : "off"));
		List<string> friends = new List<string>();
		foreach (ServerEntity friend in ServerData.serverEntities)
			friends.Add(friend.sid + "/" + friend.levelsHistory.Count);
		sb.AppendLine("friends playing: " + string.Join(" ", friends));
		List<string> messages = new List<string>();
		foreach (MessageEntity message in ServerData.messageEntities)
			messages.Add(message.id + ":" + message.type + "/" + message.sid);
		sb.AppendLine("messages: " + string.Join(" ", messages));
		List<string> pictures = new List<string>();
		foreach (FacebookEntity friend in FacebookInterface.Instance.friends)
			if (friend.Image != null)
				pictures.Add(friend.Id);
		sb.AppendLine("pictures: " + string.Join(" ", pictures));
		if (FB.AppRequests.Count > 0)
			sb.AppendLine("last app request: " + string.Join(",", FB.AppRequests[FB.AppRequests.Count - 1].to));
		if (Booster.list != null)
			sb.AppendLine("full pointers: " + BoosterFullPointer.instance.count);
	}
}
