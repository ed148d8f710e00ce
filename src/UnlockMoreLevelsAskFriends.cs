/*
 * Dialog that blocks the next episode once the player has finished the last level of the current
 * one. It offers four ways past the block: asking friends, paying ruby, watching a set number of
 * rewarded videos, or waiting out a countdown whose start is stored in
 * Main.user.UnlockLocationTime. InitInfo must run first. It finds currentEpisode from the
 * completed level count, fills the texts and avatars, shows the dialog and starts the static
 * countdown that Update prints each frame. Each path that unlocks adds currentEpisode + 1 to
 * Main.user.unlockedEpisodes, clears UnlockLocationTime, saves and refreshes the Map. The event
 * subscriptions made in Awake are undone in DestroyDialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UnlockMoreLevelsAskFriends : Dialog
{
    private static UnlockMoreLevelsAskFriends _instance;
    private int currentEpisode;
    public Image[] avatars = new Image[AVATARS_COUNT];
    public Image popupBG;   
    public Button buttonEnter;
    public Text tf_buttonEnter;
    /// <summary>
    /// Anchored position that the buy button moves to when DesableFreeAds hides the video button.
    /// </summary>
    private Vector2 centr_position = new Vector2(316, -353);
    public Text tf_discription;
    public Button buttonBuyIdle;
    public Text textFieldPrice;
    public Image coin;
    public Text tf_title;
    public Text tf_buttonBuyIdle;
    public static int AVATARS_COUNT = 3;
    public Button buttonAds;
    public Text tf_Ads;
    public Text tf_timer;
    public Text tf_discriptionUnlock;
    private RectTransform temp_Btn_buy;
    private RectTransform temp_Btn_ads;
    /// <summary>
    /// Static, so one countdown is shared by every instance and DestroyDialog does not clear it.
    /// </summary>
    internal static SimpleTimer unlockMoreLevelsTimer;

    public static UnlockMoreLevelsAskFriends Instance
    {
        get
        {
            if (_instance == null) SetInstance(out _instance);
            return _instance;
        }
    }

    public override void Awake()
    {
		_instance = this;

        buttonClose = transform.FindChild("Main/buttonClose").GetComponent<Button>();
        // Avatar buttons are found by the paths Main/avatar1 up to Main/avatarN, where N is
        // avatars.Length. Each one opens the ask-for-help flow, as buttonEnter does.
        for (int i = 0; i < avatars.Length; i++)
		{
			this.transform.FindChild("Main/avatar" + (i + 1)).GetComponent<Button>().onClick.AddListener(ShowAskForHelp);
		}
        buttonBuyIdle.onClick.AddListener(BuyEpisodeHandler);
        buttonEnter.onClick.AddListener(ShowAskForHelp);
        buttonClose.onClick.AddListener(CloseUnlockLevel);
        buttonAds.onClick.AddListener(ClickAds);
        
        base.Awake(); 
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        // AppUser.Pays raises ChangePay only when the player first becomes paying, and that
        // removes the free video option here.
        GameEvents.ChangePay += DesableFreeAds;
        UpdateLocalization();

        temp_Btn_buy = buttonBuyIdle.GetComponent<RectTransform>();
        temp_Btn_ads = buttonAds.GetComponent<RectTransform>();

    }

    void CloseUnlockLevel()
    {
        // Flips OfferPopup.ShowUnlocker on every close. The coins offer therefore shows only on
        // closes that find the flag true, which is every other close when nothing else changes it.
        if (OfferPopup.Instance.ShowUnlocker == true)
        {
            OfferPopup.Instance.InitInfo(OfferPopup.TypeOffer.Coins, EventAnalysis.CLOSE_UNLOCK);
        }
        OfferPopup.Instance.ShowUnlocker = !OfferPopup.Instance.ShowUnlocker;
    }

    private void BuyEpisodeHandler()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        // Disabled so double taps cannot charge twice. OnBuyEpisodeDone, Fail and OnFail turn it
        // back on.
        buttonBuyIdle.interactable = false;
        if (Main.user.lastLoginId != string.Empty)
        {
            Http.OnFail += OnFail;
            LevelPreloaderAnimation.Instance.Init(true);
            // The server's coins value replaces the local ruby balance before Pay checks the
            // price, so the charge is judged against the synced amount. SaveBalance runs only
            // after a successful charge.
            ServerAPI.SyncCoin(json =>
            {
                Main.user.ruby = (int)json["coins"].n;
                LevelPreloaderAnimation.Instance.Init(false);
                Http.OnFail -= OnFail;
                if (Pay())
                {
                    ServerAPI.SaveBalance((obj) =>
                        {
                        }, 0);
                }
                else
                {
                    Fail();
                }
            });
        }
        else
        {
            Pay();
        }
        // Offline only: in the online branch the button waits for the sync reply (Pay, Fail or
        // OnFail), so a second tap cannot pay a second time.
        if (Main.user.lastLoginId == string.Empty && Main.user.ruby < ShopGoods.GetItemPrice(Booster.ITEM_OPEN_EPISODE))
        {
            buttonBuyIdle.interactable = true;
        }
    }


    private void ClickAds()
    {
        buttonAds.interactable = false;
        // The fifth argument is 1 minus the stored offer_ads count divided by
        // COUNT_BOOSTERS_REVIEW. With 2 of 4 left it is 0.5, and with nothing stored it is 0. The
        // button stays disabled until Reward or AdsFail runs.
        VideoAdsManager.Instance.ShowVideo("offer_ads", FreeEditionConfig.COUNT_BOOSTERS_REVIEW, Reward, AdsFail, 1f - (float)PlayerPrefs.GetInt("offer_ads", FreeEditionConfig.COUNT_BOOSTERS_REVIEW) / (float)FreeEditionConfig.COUNT_BOOSTERS_REVIEW,TypeAds.Test, AdsConfig.REWARD_UNLOCK);
    }

    private void AdsFail()
    {
        buttonAds.interactable = true;
    }

    private void Reward()
    {
        buttonAds.interactable = true;
        // Per-episode PlayerPrefs counter of videos still needed, which starts at
        // COUNT_UNLOCK_REVIEW. With 3, the first two rewards lower it to 2 and then 1. The third
        // reward finds 1 and unlocks the episode.
        int i = PlayerPrefs.GetInt("open_location_ads_" + currentEpisode, FreeEditionConfig.COUNT_UNLOCK_REVIEW);
        if (i > 1)
        {
            i--;
            PlayerPrefs.SetInt("open_location_ads_" + currentEpisode, i);
            tf_Ads.text = Localization.t("free_module_watch") + " " + i;
        }
        else
        {
            EventAnalysis.AdsAnalytics("Content Locker", ((TypeAds)VideoAdsManager.Instance.currentAds).ToString());
            SimpleTimer.RemoveTimer(unlockMoreLevelsTimer);
            Main.user.unlockedEpisodes.Add(currentEpisode + 1);
            Main.user.UnlockLocationTime = 0;
            buttonBuyIdle.interactable = true;
            LocalStorage.Save();
            Map.Instance.BlowCoins();
            Map.Instance.UpdateEpisodes();
            Map.Instance.UpdateLevelChips();
            DialogManager.HideDialog(this);
        }
    }


    private void DesableFreeAds()
    {
        temp_Btn_buy.anchoredPosition = centr_position;        
        buttonAds.gameObject.SetActive(false);
    }

    private void Fail()
    {
        buttonBuyIdle.interactable = true;
    }

    bool Pay()
    {
        // Deducting through the ruby setter raises RubyChange and saves. On a shortfall the ruby
        // bank opens, and returning false makes the online caller re-enable the buy button.
        if (Main.user.ruby >= ShopGoods.GetItemPrice(Booster.ITEM_OPEN_EPISODE))
        {
            Main.user.ruby -= ShopGoods.GetItemPrice(Booster.ITEM_OPEN_EPISODE);
            EventAnalysis.flurryController.Events(EventAnalysis._Content_Lock_Coins, new string[] 
                { "Level", (Main.user.levelsHistory.Count + 1).ToString(), "Price", ShopGoods.GetItemPrice(Booster.ITEM_OPEN_EPISODE).ToString() });
            EventAnalysis.DevToDevEvent(EventAnalysis._Content_Lock_Coins, new object[] { "Level", "i", Main.user.levelsHistory.Count + 1, "Price", "i", ShopGoods.GetItemPrice(Booster.ITEM_OPEN_EPISODE) });
            EventAnalysis.AdsInAppPurchase("Locker", "Locker", currentEpisode, ShopGoods.GetItemPrice(Booster.ITEM_OPEN_EPISODE), "Ruby");
            OnBuyEpisodeDone();
            return true;
        }
        Bank.Instance.InitInfo(TypeBank.Rubys, EventAnalysis.UNLOCK_WINDOW);
        return false;
    }

    void OnFail()
    {
        buttonBuyIdle.interactable = true;
        Http.OnFail -= OnFail;
        LevelPreloaderAnimation.Instance.Init(false);
        Alert.Instance.ShowMessage(Localization.t("no_internet"), string.Empty, null);
    }

    void OnBuyEpisodeDone()
    {
        EventAnalysis.flurryController.Events(EventAnalysis._Content_Lock_Complete, new string[] 
            { "level", (Main.user.levelsHistory.Count + 1).ToString() });
        EventAnalysis.DevToDevEvent(EventAnalysis._Content_Lock_Complete, new object[]{"Level", "i", Main.user.levelsHistory.Count + 1});
        // Index of the episode whose last level equals the completed count. With episodeEndLevels
        // [15, 30, 45] and 30 completed levels it is 1, so episode 2 is added to unlockedEpisodes.
        currentEpisode = Map.Instance.episodeEndLevels.IndexOf(Main.user.levelsHistory.Count);
        SimpleTimer.RemoveTimer(unlockMoreLevelsTimer);
        Main.user.unlockedEpisodes.Add(currentEpisode + 1);
        Main.user.UnlockLocationTime = 0;
        buttonBuyIdle.interactable = true;
        LocalStorage.Save();
        Map.Instance.BlowCoins();
        Map.Instance.UpdateEpisodes();
        Map.Instance.UpdateLevelChips();
        DialogManager.HideDialog(this);
    }

    /// <summary>
    /// Unlocks in the same way as OnBuyEpisodeDone but does not hide the dialog. Instead it turns
    /// off Map.showNewLevel and opens the start window for the next level after one second.
    /// InitInfo calls it when the episode info is already marked isLocked, so the dialog is not
    /// shown in that case.
    /// </summary>
    public void SwapContentLocker()
    {
        EventAnalysis.flurryController.Events(EventAnalysis._Content_Lock_Complete, new string[] 
            { "level", (Main.user.levelsHistory.Count + 1).ToString() });
        EventAnalysis.DevToDevEvent(EventAnalysis._Content_Lock_Complete, new object[]{"Level", "i", Main.user.levelsHistory.Count + 1});
        currentEpisode = Map.Instance.episodeEndLevels.IndexOf(Main.user.levelsHistory.Count);
        SimpleTimer.RemoveTimer(unlockMoreLevelsTimer);
        Main.user.unlockedEpisodes.Add(currentEpisode + 1);
        Main.user.UnlockLocationTime = 0;
        buttonBuyIdle.interactable = true;
        LocalStorage.Save();
        Map.Instance.BlowCoins();
        Map.Instance.UpdateEpisodes();
        Map.Instance.UpdateLevelChips();
        Map.Instance.showNewLevel = false;
        SimpleTimer.SetTimeout(LevelStart.Instance.InitInfo, 1, new object[] {Main.user.levelsHistory.Count + 1});
    }

    void ShowAskForHelp()
    {
        // Hides this dialog first. Logged-on players go to AskForHelp and others to
        // AskFriendsNotConnect, both with an episode request.
        DialogManager.HideDialog(this);
        EventAnalysis.flurryController.Events(EventAnalysis._Content_Lock_Complete, new string[] 
            { "level", (Main.user.levelsHistory.Count + 1).ToString() });
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);   
        if (Main.user.isLoggedOn)
            AskForHelp.Instance.InitInfo(TypeHelp.Episode);
        else
            AskFriendsNotConnect.Instance.InitInfo(TypeHelp.Episode);
    }

    public void UpdateLocalization()
    {
        tf_title.text = Localization.t("unlock_location_title");
        tf_buttonEnter.text = Localization.t("button_ask");
        tf_buttonBuyIdle.text = Localization.t("button_buy");
        tf_discription.text = Localization.t("hint_ask_friends");
        tf_discriptionUnlock.text = Localization.t("hint_unlock_timer");
    }

    void Update()
    {
        // Reads the static timer every frame, so it relies on InitInfo having set
        // unlockMoreLevelsTimer before the dialog updates.
        tf_timer.text = unlockMoreLevelsTimer.GetTimeString("HH:MM:SS");
    }

    public void InitInfo()
    {
        buttonAds.interactable = true;
        var allEpidodes = Map.Instance.episodes;
        currentEpisode = Map.Instance.episodeEndLevels.IndexOf(Main.user.levelsHistory.Count);
        Map.Instance.currentEpisode = allEpidodes[currentEpisode];
        bool isLocked = Map.Instance.episodesInfo[currentEpisode].isLocked;
        if (isLocked)
        {
            Instance.SwapContentLocker();
            return;
        }
        if(allEpidodes[currentEpisode].sids.Count > 0)
        {
            int i = 0;
            // Each friend sid turns on the Map avatar object at the same index and loads its
            // picture into this dialog's avatar slot at that index.
            foreach (var sid in allEpidodes[currentEpisode].sids)
            {
                allEpidodes[currentEpisode].avatars[i].gameObject.SetActive(true);
                FacebookInterface.Instance.LoadImage(sid, avatars[i++]);    
            }
        }
        textFieldPrice.text = ShopGoods.GetItemPrice(Booster.ITEM_OPEN_EPISODE).ToString();
        // Shows the number of videos still needed for this episode, defaulting to
        // COUNT_UNLOCK_REVIEW when none has been watched.
        tf_Ads.text = Localization.t("free_module_watch") + " " + PlayerPrefs.GetInt("open_location_ads_" + currentEpisode, FreeEditionConfig.COUNT_UNLOCK_REVIEW);

        DialogManager.ShowDialog(this);
        SimpleTimer.RemoveTimer(unlockMoreLevelsTimer);
        // A nonzero UnlockLocationTime means the countdown began on an earlier showing, so only
        // the remainder is scheduled. With GetSecondToOpen 86400 and a start 3600 s ago, the timer
        // gets 82800 s. On the first showing the start is stamped and saved, which gives the full
        // duration.
        if (Main.user.UnlockLocationTime != 0)
        {
            unlockMoreLevelsTimer = SimpleTimer.SetTimeout(UnlockTimer, Map.Instance.episodesInfo[currentEpisode].GetSecondToOpen - (Main.GetUnixTime() - Main.user.UnlockLocationTime));
            unlockMoreLevelsTimer.IsGlobal = true;
        }
        else
        {
            Main.user.UnlockLocationTime = Main.GetUnixTime();
            LocalStorage.Save();
            unlockMoreLevelsTimer = SimpleTimer.SetTimeout(UnlockTimer, Map.Instance.episodesInfo[currentEpisode].GetSecondToOpen - (Main.GetUnixTime() - Main.user.UnlockLocationTime));
            unlockMoreLevelsTimer.IsGlobal = true;
        }
    }

    /// <summary>
    /// At the end of the countdown the episode unlocks as it does after a purchase, using the
    /// currentEpisode that InitInfo computed without recomputing it.
    /// </summary>
    private void UnlockTimer()
    {
        EventAnalysis.flurryController.Events(EventAnalysis._Content_Lock_Complete, new string[] 
            { "level", (Main.user.levelsHistory.Count + 1).ToString() });
        Main.user.unlockedEpisodes.Add(currentEpisode + 1);
        Main.user.UnlockLocationTime = 0;
        buttonBuyIdle.interactable = true;
        LocalStorage.Save();
        Map.Instance.BlowCoins();
        Map.Instance.UpdateEpisodes();
        Map.Instance.UpdateLevelChips();
        DialogManager.HideDialog(this);
    }

    /// <summary>
    /// Removes the Awake subscriptions and clears the singleton. The static countdown is not
    /// removed here.
    /// </summary>
    public override void DestroyDialog()
	{   
       GameEvents.OnLocanizationChanged -= UpdateLocalization;	
        GameEvents.ChangePay -= DesableFreeAds;
        _instance = null;
        base.DestroyDialog();
    }

}
