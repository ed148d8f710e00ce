/*
 * Keeps a static instance, starts the ad plugin with itself as the event listener, and keeps one
 * rewarded video loaded. A ready event sets showAds, which OnReadyAds reports, and ShowVideo plays
 * the video. A reward confirmation runs EventAnalysis.MB_Callback once, clears it, and loads the
 * next video. A close clears the callback without running it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MediabrixManager : MonoBehaviour, MediaBrixAdEvents
{
	public static string  serverURL = "http://mobile.mediabrix.com/v2/manifest";
	
	public static string  appID = "YOUR_MEDIABRIX_APP_ID";
	
	public static string BUILD_DATE = "v1.7.1";
	
	private const string ViewsIdentifier = "Android_Rescue";
	private const string FlexIdentifier = "Android_Rally";
	private const string RewardsIdentifier = "Android_Rewards";
	
	private bool showAds = false;
	
	Dictionary<string, string> DefaultMbrixVars = new Dictionary<string, string>() {
		{"gameName",  "mediabrix"},
		{"uid", "developer"},
	};
	
	public void Start ()
	{
		// The first manager to start is kept across scene loads, and Initialize runs for every
		// manager that starts.
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad (this);
		}
		
		MediabrixPlugin.Initialize (serverURL, appID, this);
	}
	
	#region MediaBrixAdEvents implementation
	
	public static MediabrixManager _instance;
	
	public static MediabrixManager MM {
		get { return _instance; }
	}
	
	/// <summary>
	/// The first video load waits until the plugin reports that it has started.
	/// </summary>
	public void OnStarted (string status)
	{
		Debug.LogError("Unity " + status);
		MediabrixPlugin.Load (ViewsIdentifier, DefaultMbrixVars);
	}
	
	public void OnAdReady (string target)
	{
		print("OnAdReady: " + target);
		showAds = true;
		}
	
	public bool	OnReadyAds()
	{
		return showAds;
	}
	
	public void OnAdRewardConfirmation (string zone)
	{
		// Cleared so OnReadyAds stays false until the next load reports a video ready.
		showAds = false;
		print("OnAdRewardConfirmation for Zone: "+zone);
		if(EventAnalysis.MB_Callback != null)
		{
			EventAnalysis.MB_Callback();
			// Nulled after the call, so each callback that is set grants at most one reward.
			EventAnalysis.MB_Callback = null;
		}
		
		
		MediabrixPlugin.Load(ViewsIdentifier,DefaultMbrixVars);
	}
	
	public void OnAdClosed (string target)
	{
		// Closed before the reward was confirmed (which loads the next one): the next video is
		// loaded here.
		if (showAds)
			MediabrixPlugin.Load (ViewsIdentifier, DefaultMbrixVars);
		showAds = false;
		print("OnAdClosed: " + target);
		EventAnalysis.MB_Callback = null;
	}
	
	public void OnAdUnavailable (string target)
	{
		// An empty target name is ignored without logging.
		if (string.IsNullOrEmpty (target)) {
			return;
		}
		print ("OnAdUnavailable: " + target);

	}
	
	public void OnAdShown(string name)
	{
	Debug.Log("Start show");
	}
	
	#endregion
	
	public void ShowVideo ()
	{
		MediabrixPlugin.Show (ViewsIdentifier);
	}
}
