using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The studio's own tracking: the device id, platform and version for analytics, and the install,
/// game-start and Facebook-login events, each sent to the game server as a "Track" request (a
/// failure is only logged).
/// </summary>
public static class MeltaviaTrackingController
{
	public static string GetId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public static string GetPlatform()
	{
		return Environment.OSVersion.Platform.ToString();
	}

	public static string GetVersion()
	{
		return Environment.OSVersion.VersionString;
	}

	public static void SendEnterGame()
	{
		Send("enter_game", string.Empty);
	}

	public static void SendFBLogin(string userId)
	{
		Send("fb_login", userId);
	}

	public static void SendInstall()
	{
		Send("install", string.Empty);
	}

	private static void Send(string name, string userId)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		values.Add("event", name);
		values.Add("user", userId);
		values.Add("ident", GetId());
		values.Add("platform", GetPlatform());
		values.Add("version", GetVersion());
		Http.Instance.Send("Track", values, null, false);
	}
}
