/*
 * Static helper that sends a level event to an external tracking endpoint over HTTP. Init and
 * Install only log an error. Track21Level is written as a GameEvents.LevelComplete handler that
 * unsubscribes itself after its first report.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;

public class FreeMyApps {
	/// <summary>
	/// Format slots: {0} app id, {1} bundle id, {2} version, {3} name, {4} idfa, {5} IP address and
	/// {6} score, matching the argument order in TrackLevel.
	/// </summary>
	private  static string track_Level_URL = "https://a.fiksu.com/YOUR_CLIENT_ID/ios/{1}/event?event=registration&appid={0}&device=phone&app_version={2}&app_name={3}&a_id={4}&ip_address={5}&fvalue={6}";

	private static string app_id 	 	= "YOUR_APP_ID";
	private static string bundle_id  	= "com.bubblebugie.game";
	private static string version 	 	= "3.0";
	private static string name 		 	= "bubblebuggie";
	private static string idfa 		 	= string.Empty;
	private static string ip_adress		= string.Empty;
	private static bool   init		 	= false;

	public static void Init () {		
		Debug.LogError ("FreeMyApps disable");
	}

	private static void Track21Level  (int level) {		
		// The PlayerPrefs flag limits the report to once while the flag stays stored, even across
		// launches.
		if (level == 21 && PlayerPrefs.GetInt("Track21Level", 0) == 0) {
			TrackLevel(21, Level.Instance.Score);
			PlayerPrefs.SetInt("Track21Level", 1);
			GameEvents.LevelComplete -= Track21Level;
		}
	}
	
	public static void Install () {
		Debug.LogError ("FreeMyApps disable");
	}

	public static void TrackLevel (int level, int score) {	
		if (!init) {			
			Init();
		}

		HTTPRequest h = HTTPRequest.CreateRequest ();
		
		h.Get (string.Format (track_Level_URL, new object [] { app_id, bundle_id, version, name, idfa, ip_adress, score}) , 
		       (HTTPRequest.HTTPResponse obj) => {
			UnityEngine.Debug.LogError ("FreeMyApps state trackLevel " + obj.status);
		}
		);
	}

	
	/// <summary>
	/// Returns the first IPv4 address of the local host, or an empty string when it has none.
	/// </summary>
	private static string GetIpAdress () {
		string strHostName = System.Net.Dns.GetHostName ();
		
		IPHostEntry ipEntry  = System.Net.Dns.GetHostByName(strHostName);
	
		foreach (IPAddress ipaddress in ipEntry.AddressList) {
			if( ipaddress.AddressFamily == AddressFamily.InterNetwork )
			{
				return ipaddress.ToString () ;
			}
		}
		return string.Empty;

	}
	
}
