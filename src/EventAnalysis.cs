/*
 * Static hub that forwards game events to several analytics services. Most report methods send one
 * event to Flurry through flurryController as a flat string array of alternating keys and values,
 * and to DevToDev through DevToDevEvent as key, type-code, value triples. Purchase, level-up and
 * fortune events also go to Facebook. The event-click methods combine tracking with
 * ShowSimpleVideo, which hands interstitial requests to VideoAdsManager. Shared state is
 * count_launch, the one-shot session flag and the PlayerPrefs counters behind the OneSignal tags.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ChartboostSDK;

public class EventAnalysis {
	/// <summary>
	/// Event names passed to Flurry and DevToDev; several report methods below send the same name
	/// to both services.
	/// </summary>
	public static string   _Play_Level 			= "Play_Level"; 
	public static string   _Skip_Level 			= "Skip_Level";
	public static string   _Extra_Bubble 		= "Extra_Bubble";
	public static string   _Unic_Play_Level 		= "Unic_Play_Level";
	public static string   _Unic_Win_Level 		= "Unic_Win_Level";
	public static string   _Unic_Lose_Level 		= "Unic_Lose_Level";
	public static string   _Level_Win 			= "Level_Win";
	public static string   _Level_Loose 			= "Level_Loose";	
	public static string   _PreLoose 			= "PreLoose";
	public static string   _PlayOn 				= "PlayOn";
	public static string   _Boost_Use 			= "Boost_Use"; 
	public static string   _Buy_Booster_Click 	= "Buy_Booster_Click";
	public static string   _Buy_Booster_Success  = "Buy_Booster_Success";
	public static string   _NoLives 				= "NoLives";
	public static string   _Lives_Refill  		= "Lives_Refill";
	public static string   _Bonus_Window 		= "Bonus_Window";
	public static string   _Bonus_Boost_Collect  = "Bonus_Boost_Collect";
	public static string   _FBConnect_Click  	= "FBConnect_Click";
	public static string   _FBConnect_Success  	= "FBConnect_Success";
	public static string   _Coins_bank_open  	= "Coins_bank_open";
	public static string   _Coins_buy_Success  	= "Coins_buy_Success";
	public static string   _Content_Lock_Complete= "Content_Lock_Complete";
	public static string   _Content_Lock_Coins  	= "Content_Lock_Coins";
	public static string   _Ask_life_reсeived  	= "Ask_life_reсeived";
	public static string   _Ask_life_send  		= "Ask_life_send";
	public static string   _Ask_unlock_reсeived  = "Ask_unlock_reсeived";
	public static string   _Ask_unlock_send  	= "Ask_unlock_send";
	public static string   _Ask_life  			= "Ask_life";
	public static string   _Ask_unlock 			= "Ask_unlock";
	public static string   _FBConnect_Show 		= "FBConnect_Show";
	public static string   _FBConnection 		= "FBConnection";
	public static string   _Offer_Show 			= "Offer_Show";
	public static string   _Offer_Click 			= "Offer_Click";
	public static string   _Offer_Buy 			= "Offer_Buy";
	public static string   _RateUs_Choice 		= "RateUs_Choice";
	public static string   _Booster_Popup_Show 	= "Booster_Popup_Show";
	public static string   _Booster_Popup_Click 	= "Booster_Popup_Click";
	public static string   _Booster_Popup_Buy 	= "Booster_Popup_Buy";	
	public static string   _SHOW_ADS 			= "Show_Ads";
	public static string   _TapAds 				= "Unic_ads_tap";
	public static string   _TapButton 			= "Unic_exit_button";
	public static string   _Load 				= "unic_loading";
	public static string   _LoadFinish			= "unic_finish_loading";
	public static string   _NotificationsOpen 	= "OpenNotification";
	public static string   _RemoveNotificationsOpen = "RemoveNotification";
	public static string   _Loading 				= "LoadingFunnel";
	public static string   _Tutorial 			= "Tutorial";	
	public static string   _ShowInterst 			= "Show_Int";
	public static string   _Notifrequest_custom_click 	= "Notif_Popup_click";
	public static string   _Notifrequest_custom_show  	= "Notif_Popup_show";
	public static string   _No_Ads_popup  		= "No_Ads_popup";
	public static string   _Track_Exc 			= "Track_Exc";
	public static string   _ChartBoostVideo  	= "Video_Show";

	//Analytics
	public static string   NO_LIVES_WINDOW		= "lifes"; 
	/// <summary>
	/// Window and source labels; FORTUNE_WINDOW and CHALLANGE are used in this class as event
	/// names.
	/// </summary>
	public static string   DEFAULT_BANK        	= "bank"; 
	public static string   UNLOCK_WINDOW			= "unlock";
	public static string   FORTUNE_WINDOW		= "fortune";
	public static string   CHALLANGE				= "challange";
	public static string   ING_BOOSTS			= "ingBoosts";
	public static string   PRE_BOOST				= "preBoosts";
	public static string   EXTRA_MOVES_BUTTON	= "extraMoves";
	public static string   EXTRA_BUBBLE			= "extraBubble";
	public static string   EXTRA_MOVES_PRE		= "preExtraMoves";
	public static string   WIN_GUARANTEE_BUTTON	= "winGuarantee";
	public static string   GIFT_WINDOW			= "gift";
	public static string   BANK_CLOSED			= "bankClosed";
	public static string   ENTER_GAME			= "enterGame";
	public static string   LEVEL_FAILED			= "levelFailed";
	public static string   CLOSE_UNLOCK			= "closeUnlockLoc";	
	public static string _CHARTBOOST_BANK = "chartboost_bank";

	/// <summary>
	/// Crashlytics custom keys written in StartLevelAnalytics, so crash reports carry the current
	/// level, the launch count and the time elapsed since Globals.start_load.
	/// </summary>
	public static string CA_CURRENT_LEVEL 	= "current_level";
	public static string CA_TIME_SESSION 	= "time_session";
	public static string CA_COUNT_LAUNCH 	= "count_launch";

	/// <summary>
	/// Number of StartLevelAnalytics calls in this process; it is a static field and not persisted,
	/// so it restarts at 0 on every launch.
	/// </summary>
	private static int count_launch = 0;

	/// <summary>
	/// VideoAdsManager appends reward callbacks to these with +=, for Chartboost, AppLovin and
	/// MediaBrix respectively; nothing in this class invokes or clears them.
	/// </summary>
	public static System.Action CB_Callback;
	public static System.Action AL_Callback;
	public static System.Action MB_Callback;

	/// <summary>
	/// Resolved by the static initializer, so FacebookInterface.Instance is read at or before the
	/// first use of any EventAnalysis member.
	/// </summary>
	public static FacebookController facebookController = FacebookInterface.Instance.facebookController;	
	public static FlurryController flurryController = new FlurryController();	
	/// <summary>
	/// True until TrackSession first runs; it keeps the daily session count from rising more than
	/// once per process.
	/// </summary>
	private static bool session 		= true;

	/// <summary>
	/// Configures AppLovin with the key from ApplovinSetting, names "ApplovinListener" as the
	/// GameObject that receives its callbacks, and starts loading a rewarded interstitial. Players
	/// with fewer levelsHistory entries than AdsConfig.START_REWARD also trigger
	/// GameEvents.ChangePay.
	/// </summary>
	public static void Init(){
		AppLovin.SetSdkKey( ApplovinSetting.getID() );
		AppLovin.InitializeSdk();
		AppLovin.SetUnityAdListener( "ApplovinListener" );
		AppLovin.LoadRewardedInterstitial();
		if(Main.user.levelsHistory.Count < AdsConfig.START_REWARD){
			GameEvents.ChangePay();
		}
	}

	/// <summary>
	/// Reads parameter as flat triples of key, type code and value; for example
	/// {"Level","i",5,"Type_ads","s","video"} becomes Level=5 and Type_ads="video". The loop stops
	/// at Length - 2, so a trailing group shorter than three is ignored, and an unknown type code
	/// skips that triple. Each value must be boxed as exactly the named type, because an unboxing
	/// cast such as (long) on a boxed int throws InvalidCastException.
	/// </summary>
	public static  void DevToDevEvent(string name, params object [] parameter)
	{
		DevToDevCustomEventParams eventPar = new DevToDevCustomEventParams ();	

		for (int i = 0; i < parameter.Length - 2; i = i + 3) {
			switch ((string)parameter[i + 1]) {
			case "i":  eventPar.Put((string)parameter[i], (int)parameter[i + 2]);  break; 
			case "l":  eventPar.Put((string)parameter[i], (long)parameter[i + 2]); break; 
			case "s":  eventPar.Put((string)parameter[i], (string)parameter[i + 2]); break; 
			case "d":  eventPar.Put((string)parameter[i], (double)parameter[i + 2]); break; 
			case "f":  eventPar.Put((string)parameter[i], (float)parameter[i + 2]); break; 
			case "date":  eventPar.Put((string)parameter[i], (DateTime)parameter[i + 2]); break; 
			}
		}

		// Sent even when no triple matched, in which case the event carries an empty parameter
		// set.
		DevToDevSDK.CustomEvent(name, eventPar);
	}

	public static void SimpleTrack (string name) {
		flurryController.SimpleEvent (name);
	}

	public static void SimpleAnalytics (string  name, params string[] parameter) {
		flurryController.Events (name, parameter);
	}

	/// <summary>
	/// Level is levelsHistory.Count plus one; for example, 9 entries report level 10. Because of
	/// its "i" code, DateInstall must be a boxed int for the DevToDev call.
	/// </summary>
	public static void AdsAnalytics (string where, string typeAds) {		
		flurryController.Events (_SHOW_ADS, new string[] { "type_ads", typeAds, "prize", where, "level", (Main.user.levelsHistory.Count + 1).ToString(), "install", Main.user.DateInstall.ToString()});
		DevToDevEvent (_SHOW_ADS, new object[] { "Level", "i", (Main.user.levelsHistory.Count + 1), "Type_ads", "s", typeAds, "Prize", "s", where, "install", "i", Main.user.DateInstall });
	}

	/// <summary>
	/// Logs every spin to Flurry and DevToDev. Only spins with a positive price also send FORTUNE
	/// to Facebook, together with the price and the next level number.
	/// </summary>
	public static void SpinFortuneAnalytics (string prize, int price, string type) {
		flurryController.Events  (FORTUNE_WINDOW, new string[] { "Award", prize, "Price", price.ToString(), "Reason", type });
		DevToDevEvent(FORTUNE_WINDOW, new object[] { "Award", "s", prize, "Price", "i", price, "Reason", "s", type });

		if(price > 0){
			Dictionary<string, object> par = new Dictionary<string, object>();
			par.Add("PRICE", price);
			par.Add("Level", (Main.user.levelsHistory.Count + 1));
			facebookController.SendEvent("FORTUNE", par);
		}
	}

	/// <summary>
	/// Progress reaches Flurry as float.ToString() text, which follows the current culture's
	/// decimal separator, and reaches DevToDev as a float.
	/// </summary>
	public static void ChallangeAnalytics (string state, int startlevel, float progress, int timespawn) {
		flurryController.Events  (CHALLANGE, new string[] { "State", state,  
															"Progress", progress.ToString(), 
															"Time", timespawn.ToString(),
															"StartLevel", startlevel.ToString()});		
		DevToDevEvent (CHALLANGE, new object[] {"State", "s", state, 
												"Progress", "f", progress,  
												"Time", "i", timespawn, 
												"StartLevel", "i", startlevel });
	}

	/// <summary>
	/// Unlike StartLevelAnalytics, this touches no Crashlytics keys and no launch counter. Flurry
	/// additionally receives the tracking id and the OS version.
	/// </summary>
	public static void StartLevelAnalyticsUnic (int level) {		
		flurryController.Events (_Unic_Play_Level, new string[] { "level", level.ToString(), "install", Main.user.DateInstall.ToString(), "ident", MeltaviaTrackingController.GetId(), "versionOS", MeltaviaTrackingController.GetVersion()});
		DevToDevEvent (_Unic_Play_Level, new object[] { "Level", "i", level, "InstallDate", "i", Main.user.DateInstall });

	}

	/// <summary>
	/// Its signature matches the Action&lt;string,string&gt; that VideoAdsManager.SimpleVideo calls
	/// with the placement name and the network that showed the ad. Only Flurry receives this event.
	/// </summary>
	public static void ShowInterAnalytics (string nameAds, string partner) {
		flurryController.Events (_ShowInterst, new string[] { "level", (Main.user.levelsHistory.Count + 1).ToString(), MeltaviaTrackingController.GetPlatform(), MeltaviaTrackingController.GetId(), "partner", partner, "event", nameAds});
	}

	/// <summary>
	/// Elapsed time is GetUnixTime minus Globals.start_load. Flurry gets it as _Load, while
	/// DevToDev gets _Loading and tells start from finish by the State value.
	/// </summary>
	public static void StartLoading () {
		flurryController.Events (_Load, new string[] {"time", (Main.GetUnixTime() - Globals.start_load).ToString(), "ident",  MeltaviaTrackingController.GetId(), "versionOS", MeltaviaTrackingController.GetVersion()});
		DevToDevEvent (_Loading, new object[] { "Time", "i", Main.GetUnixTime() - Globals.start_load, "State", "s", "StartLoadLevel" });
	}

	/// <summary>
	/// Measures against the same Globals.start_load as StartLoading, so the two reports share one
	/// reference point.
	/// </summary>
	public static void FinishLoading () {
		flurryController.Events (_LoadFinish, new string[] { "time", (Main.GetUnixTime() - Globals.start_load).ToString(), "ident", MeltaviaTrackingController.GetId(), "versionOS", MeltaviaTrackingController.GetVersion() });
		DevToDevEvent (_Loading, new object[] { "Time", "i", Main.GetUnixTime() - Globals.start_load, "State", "s", "FinishLoadLevel"});
	}

	/// <summary>
	/// Besides the Flurry event, registers a Facebook connection with DevToDev. The level and
	/// install date come from the caller, not from Main.user.
	/// </summary>
	public static void SocailConnect (int level, int dateInstall) {
		flurryController.Events(_FBConnection, new string[] { "level", level.ToString(), "install", dateInstall.ToString() });
		DevToDevSDK.SocialNetworkConnect (DevToDevSocialNetwork.Facebook);
	}

	/// <summary>
	/// Increments count_launch before writing it, so the first level started in a process reports
	/// 1.
	/// </summary>
	public static void StartLevelAnalytics (int level) {	
		count_launch ++;
		int current_time = Main.GetUnixTime () - Globals.start_load;
		Fabric.Crashlytics.Crashlytics.SetKeyValue (CA_CURRENT_LEVEL, level.ToString());
		Fabric.Crashlytics.Crashlytics.SetKeyValue (CA_COUNT_LAUNCH, count_launch.ToString());
		Fabric.Crashlytics.Crashlytics.SetKeyValue (CA_TIME_SESSION, current_time.ToString());

		flurryController.Events (_Play_Level, new string[] { "level", level.ToString(), "install", Main.user.DateInstall.ToString()});
		DevToDevEvent (_Play_Level, new object[] { "Level", "i", level, "InstallDate", "i", Main.user.DateInstall });
	}

	/// <summary>
	/// CountBubbles arrives as already formatted text, so DevToDev gets it with the "s" code while
	/// every other field uses "i".
	/// </summary>
	public static void LevelLooseAnalytics (int level, int scores, int duration, int playOns, int maxline, string typeBubble, int countInLastLine, int countMatchSuc, int countMathLose, int countDrop) {
		flurryController.Events (_Level_Loose, new string[] { "Level", level.ToString(), 
			"Score", scores.ToString(),
			"Duration", duration.ToString(),
			"PlayOns", playOns.ToString(),
			"MaxLine", maxline.ToString(),
			"CountBubbles", typeBubble,
			"CountInLastLine", countInLastLine.ToString(),
			"CountMatchSuc", countMatchSuc.ToString(),
			"CountMatchLose",countMathLose.ToString(),
			"CountBallDrop", countDrop.ToString()});

		DevToDevEvent (_Level_Loose, new object[] { "Level", "i", level, "Score", "i", scores, "Duration", "i", duration, "PlayOns", "i", playOns, "MaxLine", "i", maxline, "CountBubbles", "s", typeBubble, "CountInLastLine", "i", countInLastLine, "CountMatchSuc","i", countMatchSuc, "CountMatchLose", "i", countMathLose, "CountBallDrop", "i", countDrop });

	}

	public static void LevelWinAnalytics (int level, int scores, int duration, int countBalls, int playOns, int countMatchSuc, int countMathLose, int countDrop) {
		flurryController.Events (_Level_Win, new string[] { "Level", level.ToString(),
			"Score", scores.ToString(),
			"Duration", duration.ToString(),
			"PlayOns", playOns.ToString(),
			"CountBall", countBalls.ToString(),
			"CountMatchSuc", countMatchSuc.ToString(),
			"CountMatchLose",countMathLose.ToString(),
			"CountBallDrop", countDrop.ToString()});

		DevToDevEvent (_Level_Win, new object[] { "Level", "i", level, "Score", "i", scores, "Duration", "i", duration, "PlayOns", "i", playOns, "CountBall", "i", countBalls, "CountMatchSuc","i", countMatchSuc, "CountMatchLose", "i", countMathLose, "CountBallDrop", "i", countDrop });
	}

	/// <summary>
	/// Reports reaching n_level to DevToDev with the current ruby and coin balances as resources,
	/// and to Facebook as ACHIEVED_LEVEL.
	/// </summary>
	public static void AdsLevelUp (int n_level) {
		Dictionary <string, int> par = new Dictionary<string, int>();
		par.Add("Ruby", Main.user.ruby);
		par.Add("Coins", Main.user.coins);	

		DevToDevSDK.Level (n_level, par);
		Dictionary<string, object> par1 = new Dictionary<string, object>();
		par1.Add("lvl", n_level);
		facebookController.SendEvent("ACHIEVED_LEVEL", par1);
	}

	/// <summary>
	/// DevToDev receives the price keyed by the currency name; for example, currency "coins" with
	/// price 50 gives {coins:50}. Facebook also receives MAX_LVL, which is levelsHistory.Count plus
	/// one.
	/// </summary>
	public static void AdsInAppPurchase(string id, string type, int count, int price, string currency) {
		Dictionary <string, int> par = new Dictionary<string, int>();
		par.Add(currency, price);
		DevToDevSDK.InAppPurchase (id, type, count, par);
		Dictionary<string, object> par1 = new Dictionary<string, object>();
		par1.Add("PURCHASE_NAME", type);
		par1.Add("PURCHASE_PRICE", price);
		par1.Add("CURRENCY", currency);
		par1.Add("MAX_LVL", (Main.user.levelsHistory.Count + 1));
		facebookController.SendEvent("IN_APP_PURCHASE", par1);
	}

	/// <summary>
	/// DevToDev receives the token, cost and currency. Facebook receives both a REAL_PURCHASE event
	/// and a purchase record built from the same parameter dictionary.
	/// </summary>
	public static void RealPayment (string token, float cost, string name, string currency) {
		DevToDevSDK.RealPayment (token, cost, name, currency);
		Dictionary<string, object> par1 = new Dictionary<string, object>();
		par1.Add("NAME_PACK", name);
		par1.Add("COST_PACK", cost);
		par1.Add("CURRENCY", currency);
		par1.Add("MAX_LVL", (Main.user.levelsHistory.Count + 1));
		facebookController.SendEvent("REAL_PURCHASE", par1);
		facebookController.SendPurchase(cost, currency, par1);
	}

	/// <summary>
	/// Logs to Flurry only when Notifications reports a type other than UNDEFINED, adding the
	/// notification key and the current language.
	/// </summary>
	public static void CheckNotification () {
		Notifications.Type type = Notifications.GetNotifID ();
		if (type != Notifications.Type.UNDEFINED) {			
			flurryController.Events("notifications", new string[] { "name_notif", type.ToString(), "key", Notifications.GetNotifKey(), "lang", Localization.currentLang});
		}
	}

	#region events_click
	/// <summary>
	/// Reports entry to Facebook and Flurry, updates the daily session tag at most once per
	/// process, then requests the enter-game interstitial for the next level.
	/// </summary>
	public static void EnterGame() {
		facebookController.EnterGame ();
		flurryController.EnterGame ();
		TrackSession();
		ShowSimpleVideo	(AdsConfig.GetEnterGameEvent(Main.user.levelsHistory.Count + 1));
	}

	/// <summary>
	/// TrackFailLevel counts only level numbers above levelsHistory.Count, so failing a level at or
	/// below that count leaves the loss tag unchanged.
	/// </summary>
	public static void LevelFailed(int lvl){
		TrackFailLevel (lvl);
		facebookController.LevelFailed (lvl);
		ShowSimpleVideo	(AdsConfig.GetLevelFailedEvent(lvl));
	}

	public static void MainMenu() {
		facebookController.MainMenu ();
		flurryController.MainMenu ();
	}

	public static void NoLives(int lvl){
		ShowSimpleVideo	(AdsConfig.GetNoLivesEvent(lvl));
	}

	/// <summary>
	/// Resets the loss streak through TrackWinLevel, using the same level test, then requests the
	/// level-complete interstitial.
	/// </summary>
	public static void LevelComplite(int lvl){
		TrackWinLevel (lvl);
		ShowSimpleVideo	(AdsConfig.GetLevelCompleteEvent(lvl));
	}

	public static void BankClose(){
		ShowSimpleVideo	(AdsConfig.BANK_CLOSE);
	}

	#endregion events_click

	/// <summary>
	/// Paying users, and players with fewer than AdsConfig.START_ADS entries in levelsHistory, get
	/// no interstitial. Otherwise VideoAdsManager picks a network and reports the show through
	/// ShowInterAnalytics.
	/// </summary>
	public static void ShowSimpleVideo	(string name){
		if(Main.user.Pays){
			return;
		}

		if(Main.user.levelsHistory.Count < AdsConfig.START_ADS){
			return;
		}

		VideoAdsManager.Instance.SimpleVideo(name, ShowInterAnalytics);
	}

	/// <summary>
	/// Counts sessions per UTC day of year in PlayerPrefs. For example, with stored day 40 and
	/// count 3, today 40 gives 4 and today 41 gives 1. When no day is stored, the default is today,
	/// so the first run turns the default 0 into 1.
	/// </summary>
	private static void TrackSession(){
		if (!session) {
			return;
		}
		session = false;
		int day = PlayerPrefs.GetInt("trackDay", DateTime.UtcNow.DayOfYear);
		int count  = PlayerPrefs.GetInt("getCountSession", 0);
		
		if(day == DateTime.UtcNow.DayOfYear){
			count++;
		}else{
			count = 1;
		}
		OneSignalController.SendTag("enter_game_this_day", count.ToString());
		PlayerPrefs.SetInt("trackDay", DateTime.UtcNow.DayOfYear);
		PlayerPrefs.SetInt  ("getCountSession", count);		
	}
	
	/// <summary>
	/// Raises a persistent loss counter and sends it as the level_failed tag. For example, with 11
	/// entries in levelsHistory, three failures of level 12 send 1, 2 and 3.
	/// </summary>
	private static void TrackFailLevel(int level){
		if(level > Main.user.levelsHistory.Count){
			int count  = PlayerPrefs.GetInt("getCountLose", 0);
			count++;
			PlayerPrefs.SetInt  ("getCountLose", count);
			OneSignalController.SendTag("level_failed", count.ToString());
		}
	}

	/// <summary>
	/// Clears the same counter and tag when such a level is won, so the tag holds consecutive
	/// failures.
	/// </summary>
	private static void TrackWinLevel(int level){
		if(level > Main.user.levelsHistory.Count){
			PlayerPrefs.SetInt  ("getCountLose", 0);
			OneSignalController.SendTag("level_failed", "0");
			
		}
	}

	#region admob
	/// <summary>
	/// Asks ChartboostManager.CM to cache more Chartboost ads.
	/// </summary>
	public static void LoadAd () {
		ChartboostManager.CM.CacheMoreAds ();
	}
	#endregion admob

}
