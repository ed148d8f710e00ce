using UnityEngine;
using System.Collections;

public class VideoAdsManager : MonoBehaviour {
	public static VideoAdsManager Instance {
		get {
			if (instance == null) {
				GameObject o = new GameObject ();
				instance = o.AddComponent <VideoAdsManager> ();
				o.name = "VideoAdsManager";
			}
			return instance;
		}
	}

	private static VideoAdsManager instance;
	public int currentAds = 1;
	private int countPartners 		= 4;
	private int countInterPartners 	= 3;

	public void SimpleVideo (string AdsName = "", System.Action <string, string> showCallBack = null) {
		StartCoroutine (ASyncInterstitial(AdsName, showCallBack));
	}

	private IEnumerator ASyncInterstitial (string AdsName = "", System.Action <string, string> showCallBack = null) {
		currentAds = (int)Random.Range (1f, countInterPartners + 0.99f);
		#if UNITY_EDITOR
			yield break;
		#endif
		string showAds = string.Empty;

		if (Application.internetReachability == NetworkReachability.NotReachable) {
			yield break;
		}

		int current = 0;
		System.Action empty = () => {};

		while (current < countInterPartners) {
			current++;			
			if (currentAds == 1 && ShowAdColony(empty, AdsName)) {
				showAds = "AdColony";
				break;
			}	

			// chartboost 2
			ChartboostManager.CM.CacheInterstitial (AdsName);
			while (!ChartboostManager.CM.IsUpdate) {
				yield return new WaitForSeconds (0.5f);
			}

			if (currentAds == 2 && ShowIntersChartboost(AdsName)) {
				showAds = "Chartboost";
				break;
			}
			
			if (currentAds == 3 && ShowApplovin(empty)) {
				showAds = "Applovin";
				break;
			} 
									
			currentAds = currentAds == countInterPartners ?  1 : currentAds + 1;
		}

		if (showAds != string.Empty && showCallBack != null) {
			showCallBack (AdsName, showAds);
		}

		yield return null;
	}


	public void ShowVideo (string name_prop, int count_prop, System.Action callBack, System.Action fail, float process, TypeAds currentType = TypeAds.MediaBrix, string AdsName = "") {
		StartCoroutine (ASyncReward(name_prop, count_prop, callBack, fail, process, currentType, AdsName));
	}		

	private IEnumerator ASyncReward (string name_prop, int count_prop, System.Action callBack, System.Action fail, float process, TypeAds currentType = TypeAds.MediaBrix, string AdsName = "") {
		System.Action action = null;
		if (currentType != TypeAds.NONE) {
			currentAds = (int)currentType;
		}
		
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			fail ();
			Alert.Instance.ShowMessage (Localization.t("no_internet"));
			yield break;
		}

		if (PlayerPrefs.GetInt (name_prop, count_prop) - 1 < 1) {
			action = callBack;
		}

		#if UNITY_EDITOR
			callBack ();
			yield break;
		#endif

		bool show = false;
		int current = 0;
		LevelPreloaderAnimation.Instance.Init (true);

		while (current < countPartners) {
			current++;

			ChartboostManager.CM.CacheRewardedVideo (AdsName);
			
			while (!ChartboostManager.CM.IsUpdate) {
				yield return new WaitForSeconds (0.5f);
			}

			if (currentAds == 1 && ShowChartboost(action, AdsName)) {
				show = true;
				NextAds ();
				break;
			} 
			
			if (currentAds == 2 && ShowApplovin(action)) {
				show = true;
				NextAds ();
				break;
			}
			
			if (currentAds == 3 && ShowAdColony(action, AdsName)) {
				show = true;
				NextAds ();
				break;
			} 
			
			if (currentAds == 4 && ShowMediaBrix(action)) {
				show = true;
				NextAds ();
				break;
			} 
						
			NextAds ();
		}
		LevelPreloaderAnimation.Instance.Init (false);

		if (show) {
			WatchAds(name_prop, count_prop);
			FreeEditionConfig.COUNT_PRIZE--;
		}

		if (!show && process < FreeEditionConfig.SHOW_PROGRESS) {
			fail ();
			Alert.Instance.ShowMessage (Localization.t("No_Ads"));
		} else if (!show) {
			WatchAds(name_prop, count_prop, true);
			callBack ();
		}

		yield return null;
	}

	public static bool IsAvailableReward (string nameAds) {
		#if UNITY_EDITOR
			return true;
		#endif

		if (ChartboostSDK.Chartboost.hasRewardedVideo (ChartboostSDK.CBLocation.locationFromName (nameAds))) {
			return true;
		}
		if (AppLovin.IsIncentInterstitialReady ()) {
			return true;
		}

		string zoneId = ADCAdManager.GetZoneIdByKey (nameAds);
		
		if (zoneId != string.Empty && AdColony.IsVideoAvailable (zoneId)) {
			return true;
		}
		
		if (MediabrixManager.MM.OnReadyAds ()) {
			return true;
		}
		
		return false;
	}
	
	private void NextAds () {
		currentAds++;
		if (currentAds == countPartners + 1) {
			currentAds = 1;
		}
	}

	private bool WatchAds(string name_prop, int count_prop, bool reset = false) {
		int count = PlayerPrefs.GetInt (name_prop, count_prop);
		
		count--;
		if (count < 1) {
			PlayerPrefs.SetInt (name_prop, count_prop);
			return true;
		} else {
			PlayerPrefs.SetInt (name_prop, count);
			if (reset) {
				PlayerPrefs.SetInt (name_prop, count_prop);
			}
		}
		return false;
	}

	private  bool ShowIntersChartboost(string nameAds) {				
		if (ChartboostSDK.Chartboost.hasInterstitial (ChartboostSDK.CBLocation.locationFromName (nameAds))) {		
			ChartboostSDK.Chartboost.showInterstitial (ChartboostSDK.CBLocation.locationFromName (nameAds));
			return true;
		}

		Debug.LogError ("No Chartboost");
		return false;		
	}

	private bool ShowChartboost(System.Action callback, string nameAds) {
		if (ChartboostSDK.Chartboost.hasRewardedVideo (ChartboostSDK.CBLocation.locationFromName (nameAds))) {
			ChartboostManager.CM.ShowVideo (ChartboostSDK.CBLocation.locationFromName (nameAds));
			EventAnalysis.CB_Callback += callback;
			return true;
		} 

		Debug.LogError ("No Chartboost"); 
		return false;
	}
	
	private bool ShowApplovin(System.Action callback = null) {
		if (AppLovin.IsIncentInterstitialReady ()) {			
			EventAnalysis.AL_Callback += callback;
			AppLovin.ShowRewardedInterstitial ();
			return true;
		}

		Debug.LogError ("No Applovin");
		return false;
	}
	
	private bool ShowAdColony(System.Action callback, string nameAds) {
		string zoneId = ADCAdManager.GetZoneIdByKey (nameAds);
		
		if (zoneId != string.Empty && AdColony.IsVideoAvailable (zoneId)) {
			ADCAdManager.ShowVideoAdByZoneKey (nameAds, false, false);
			ADCAdManager.Instance.AdsCallBack += callback;
			return true;
		} 

		Debug.LogError ("No AdColony");		
		return false;
	}
	
	private bool ShowMediaBrix(System.Action callback = null) {
		if (MediabrixManager.MM.OnReadyAds ()) {
			MediabrixManager.MM.ShowVideo ();
			EventAnalysis.MB_Callback += callback;			
			return true;
		}

		Debug.LogError ("No MediaBrix"); 
		return false;
	}
}
