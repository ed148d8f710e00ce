/*
 * Unity component that boots the game in Start: it sets up shop, social, booster, event, level,
 * score and storage systems, charges a life for a session left active, refreshes the map, and on a
 * first install loads level 1 at once. It also reacts to application pause and quit and to the
 * Escape key.
 */
using System;
using UnityEngine;
using Fabric.Crashlytics;
using UnityEngine.EventSystems;

public class Main : MonoBehaviour
{
    public TextAsset shopData;
    public bool init;

    public static AppUser user = new AppUser();
    public static ResourcesManager Resources = new ResourcesManager();

    void Start()
    {
        // -1 is SleepTimeout.NeverSleep, so the screen stays on.
        Screen.sleepTimeout = -1;
        Application.targetFrameRate = 60;

        ShopGoods.Initialize(new JSONObject(shopData.ToString(), -2, false, false));
        FacebookInterface.Instance.Initialize();
        Booster.Initialize();
        GameEvents.Initialize();
        FieldEvents.Initialize();
        LevelsData.initialize();
        Scores.Initialize();
        LocalStorage.Load();
        GlobalTime.INIT();
        GPAchievement.Instance.Init();
		Notifications.RemoveNotification ();
		// A session still flagged active at startup costs one life, and the flag is cleared.
		if(user.hasActiveSession) 
		{
			user.hasActiveSession = false;
			user.lives --;
		}		
        init = true;
        GameEvents.OnFirstConnect += OnFirstConnectHandler;
        GameEvents.OnLocanizationChanged();
        LocalStorage.Save();

        Map.Instance.UpdateLevelChips();
        Map.Instance.UpdateEpisodes();
        Map.Instance.checkDailyBonus();
        Map.Instance.SetFocus(user.levelsHistory.Count);
        Welcome.Instance.InitInfo();
        Crashlytics.SetUserIdentifier(SystemInfo.deviceUniqueIdentifier);
        FreeMyApps.Init();
        EventAnalysis.Init();
        EventAnalysis.LoadAd();
        OneSignalController.Registration();
        EventSystem.current.SendMessage("Update");
        MeltaviaTrackingController.SendEnterGame();
		
        // The key is absent only before the first run sets it, so level 1 loads directly and
        // HideMain is hooked to run when that game is initialized.
        if (!PlayerPrefs.HasKey("FirstInstallGame"))
        {
            FreeMyApps.Install();
			Globals.EndLevel = 1;
			Globals.gameType = GameType.PreGame;
            PlayerPrefs.SetInt("FirstInstallGame", 0);
            Globals.ShowAnimation = true;
            Globals.gameType = GameType.InGame;
            Level.Instance.Initialize(1);
            Level.Instance.InitializeLevel();
            LevelPreloaderAnimation.Instance.Init(true);
            GameEvents.OnGameInitialized += HideMain;
            EventAnalysis.StartLoading();
			Welcome.Instance.HideButton(false);
        }

        // -1 marks an install not yet recorded; the day of year and Unix time are stored once and
        // saved.
        if (user.DayInstall == -1)
        {
            user.DayInstall = DateTime.UtcNow.DayOfYear;
			user.DateInstall = GetUnixTime ();
            LocalStorage.Save();
        }
        OfferPopup.Instance.InitButton();
    }

    /// <summary>
    /// It unsubscribes itself, so it runs for one initialization; the StartLevel_1 key makes the
    /// unique-start analytics fire once and records the level start time.
    /// </summary>
    void HideMain()
    {
        Welcome.Instance.DestroyDialog();
        GameEvents.OnGameInitialized -= HideMain;
        EventAnalysis.StartLevelAnalytics(1);
        if (!PlayerPrefs.HasKey("StartLevel_1"))
        {
            EventAnalysis.StartLevelAnalyticsUnic(1);
            EventAnalysis.FinishLoading();
            PlayerPrefs.SetInt("StartLevel_1", 1);
            Globals.unic_start = true;
            Globals.StartLevelTime = GetUnixTime();
        }

    }

    /// <summary>
    /// Grants 3 pointer boosters once per Facebook user id, remembered by a PlayerPrefs key built
    /// from that id.
    /// </summary>
    void OnFirstConnectHandler() {
        if (!PlayerPrefs.HasKey("FirstInstal_" + FB.UserId))
        {
            BoosterFullPointer.instance.count += 3;
            BoosterFullPointer.instance.UpdateCount();
            EventAnalysis.SocailConnect(user.levelsHistory.Count + 1, Main.user.DateInstall);
            PlayerPrefs.SetInt("FirstInstal_" + FB.UserId, 0);
        }
    }

    /// <summary>
    /// Runs on both pause and resume; the life and spin notifications are scheduled only on pause
    /// and only after Start has set init.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
		Notifications.RemoveNotification ();
		Map.Instance.checkDailyBonus();
		
        EventAnalysis.CheckNotification();
        if (paused)
        {
            Map.Instance.CheckEpisodes();
            if (init) {
				user.lives = user.lives;
				user.AllLifeNotif();
				user.UpdateSpinNotif();
				user.LifeRestoreNotif();

            }
        }
    }

    private void OnApplicationQuit()
    {
        LocalStorage.Save(true);
    }



    void Update() {
        // Escape is ignored until the welcome dialog is destroyed and no loading screen is
        // showing; an open dialog is closed first, otherwise the level exit dialog opens in a
        // level or the exit popup elsewhere.
        if (Input.GetKeyDown(KeyCode.Escape) && Welcome.Instance.destroy && !LevelPreloaderAnimation.Instance.showLoading) {
            if (DialogManager.showList.Count > 0) {
                DialogManager.ClickCloseDialog();
            }
            else if (Globals.gameType == GameType.InGame)
            {
                LevelExit.Instance.InitInfo();
            }
            else {
                DialogManager.ShowDialog("ExitGamePopup");
            }
        }
    }

    /// <summary>
    /// Seconds since the Unix epoch, truncated to int.
    /// </summary>
    public static int GetUnixTime() {
        return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
    }
}
