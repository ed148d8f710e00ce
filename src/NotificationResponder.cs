/*
 * Singleton MonoBehaviour that stores a local notification's text when it arrives. Later,
 * SendNotificationInfo parses that text as key=value pairs joined by & and logs each value to
 * Flurry. If FlurryManager is not yet initialised, the logging is deferred to its InitEvent. The
 * stored text is cleared before parsing, so each notification is reported once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class NotificationResponder : MonoBehaviour
{
    public static NotificationResponder Instance { 
		get {
			return instance;
		} 
	}

	private static NotificationResponder instance = null;

	private string userInfo = string.Empty;
	
	private void Awake()
	{
		// The first instance survives scene loads and gets a fixed GameObject name; later copies
		// destroy themselves, so only one instance holds userInfo.
		if (instance == null) 
		{
			instance = this;
			DontDestroyOnLoad(this.gameObject);
			this.gameObject.name = "NotificationResponder";
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	public void OnLocalNotification(string userInfoString)
	{
        userInfo = userInfoString;
	}

	public void SendNotificationInfo ()
	{	
		if (userInfo == string.Empty) {
			return;
		}
		Debug.LogError (userInfo);

		string userInfoString = userInfo;
		userInfo = string.Empty;
		Debug.Log("ParseUserInfo: " + userInfoString);
		var userDictionary = ParseUserInfoString(userInfoString);
		
		if (userDictionary != null)
		{	 
			foreach (var pair in userDictionary)
			{
				if (FlurryManager.isInit) {
					EventAnalysis.flurryController.Events(EventAnalysis._NotificationsOpen, new string[] { "key", pair.Value, "info", userInfoString});
				} else {
					FlurryManager.instance.InitEvent += () => {
						EventAnalysis.flurryController.Events(EventAnalysis._NotificationsOpen, new string[] { "key", pair.Value, "info", userInfoString});
					};
				}
			}
		}
		else
		{
			Debug.LogError(string.Format("Error parsing user info dictionary string: \"{0}\"", userInfoString));
		}
	}
	
	private Dictionary<string, string> ParseUserInfoString(string userInfoString)
	{
		if (!string.IsNullOrEmpty(userInfoString))
		{
			// "a=1&b=2" yields {a:1, b:2}. A piece with no '=' or with more than one is logged and
			// skipped, and a repeated key makes Dictionary.Add throw.
			string[] keyValues = userInfoString.Split(new char[] { '&' });
			Dictionary<string, string> userDictionary = new Dictionary<string, string>();
			
			foreach (string keyValueString in keyValues)
			{
				string[] keyValue = keyValueString.Split(new char[] { '=' });
				if (keyValue.Length == 2)
				{
					Debug.Log(string.Format("ParseUserInfoString: {0} = {1}", keyValue[0], keyValue[1]));
					userDictionary.Add(keyValue[0], keyValue[1]);
				}
				else
				{
					Debug.LogError(string.Format("Error parsing string, incorrect key value count {0}, with string \"{1}\"", keyValue.Length, keyValueString));
				}
			}
			return userDictionary;
		}
		return null;
	}
}
