// The start's part for settings, languages, tutorial, ads, notifications, achievements and rate-us:
// host commands to send the app to the background and back, to change the phone's language, to
// turn the phone and to deliver a push; and
// the sound, language, tutorial, ads, notifications (and their texts), push, achievements, rate-us
// choice and opened links in print.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static partial class Program
{
	static partial void SettingsCommands(Dictionary<string, Func<string, string>> commands)
	{
		// The host sends the app to the background and brings it back (OnApplicationPause).
		commands["pause"] = arg => { Engine.Pause(true); return ""; };
		commands["resume"] = arg => { Engine.Pause(false); Engine.Run(0.1f); return ""; };
		// The phone's language is changed in its settings; the game reads it when it next starts.
		commands["language"] = arg =>
		{
			SystemLanguage language;
			if (!Enum.TryParse(arg, true, out language))
				return "unknown language: " + arg + "\n";
			File.WriteAllText(Scenes.LanguageFile, language.ToString());
			return "";
		};
		// The player turns the phone: the screen's width and height in pixels (e.g. 720 1280).
		commands["screen"] = arg =>
		{
			string[] size = arg.Split(' ');
			Engine.ScreenWidth = int.Parse(size[0]);
			Engine.ScreenHeight = int.Parse(size[1]);
			Engine.Run(0.1f);
			return "";
		};
		// push KEY=VALUE ...: the push service delivers a message with that data (e.g. id=1 value=300)
		// and the player opens it.
		commands["push"] = arg =>
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			foreach (string pair in arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] keyValue = pair.Split(new[] { '=' }, 2);
				data[keyValue[0]] = keyValue.Length > 1 ? keyValue[1] : "";
			}
			bool delivered = OneSignal.DeliverPush(arg, data, false);
			Engine.Run(0.1f);
			return delivered ? "" : "push not delivered: the game has not registered for pushes\n";
		};
	}

	static partial void PrintSettings(StringBuilder sb)
	{
		AppUser user = global::Main.user;
		AudioSource audio = SoundCollection.Instance.audioSource;
		sb.AppendLine("sound: " + (user.SoundSettings ? "on" : "off"));
		sb.AppendLine("music: " + (user.MusicSettings ? "on" : "off"));
		sb.AppendLine("screen: " + Engine.ScreenWidth + "x" + Engine.ScreenHeight);
		sb.AppendLine("music playing: " + (audio.isPlaying ? audio.clip.name : "none"));
		sb.AppendLine("last sound: " + (audio.LastOneShot != null ? audio.LastOneShot.name : "none"));
		sb.AppendLine("language: " + Localization.currentLang);
		sb.AppendLine("tutorial done: " + string.Join(" ", user.tutorial));
		List<string> notifications = new List<string>();
		foreach (Device.LocalNotificationCenter.Notification n in Device.LocalNotificationCenter.Scheduled)
			notifications.Add(n.id + "+" + (int)Math.Round((n.fireAtUtc - DateTime.UtcNow).TotalSeconds) + "s");
		sb.AppendLine("notifications: " + string.Join(" ", notifications));
		foreach (Device.LocalNotificationCenter.Notification n in Device.LocalNotificationCenter.Scheduled)
			sb.AppendLine("notification " + n.id + ": " + n.title + ": " + n.text);
		List<string> tags = new List<string>();
		foreach (KeyValuePair<string, string> tag in OneSignal.Tags)
			tags.Add(tag.Key + "=" + tag.Value);
		sb.AppendLine("push: " + (OneSignal.Registered ? "registered" : "off") + " " + string.Join(" ", tags));
		List<string> ads = new List<string>();
		ads.AddRange(ChartboostSDK.Chartboost.Shown);
		foreach (string shown in AppLovin.Shown)
			ads.Add("applovin:" + shown);
		foreach (string shown in ADCAdManager.Shown)
			ads.Add("adcolony:" + shown);
		foreach (string shown in MediabrixPluginAndroid.Shown)
			ads.Add("mediabrix:" + shown);
		sb.AppendLine("ads shown: " + string.Join(" ", ads));
		// The interstitials by their event and the network that showed them (the game's analytics).
		List<string> interstitials = new List<string>();
		foreach (FlurryManager.Entry entry in FlurryManager.Events)
		{
			if (entry.eventId == EventAnalysis._ShowInterst)
				interstitials.Add(entry.parameters["event"] + "/" + entry.parameters["partner"]);
		}
		sb.AppendLine("interstitials: " + string.Join(" ", interstitials));
		sb.AppendLine("achievements: " + string.Join(" ", Social.Reported));
		sb.AppendLine("rate us: " + (RateUsWindow.Status)PlayerPrefs.GetInt("RateUsStatus", (int)RateUsWindow.Status.Later));
		sb.AppendLine("opened urls: " + string.Join(" ", Engine.OpenedUrls));
	}
}
