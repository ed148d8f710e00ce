/*
 * Dialog for refilling lives in three ways: pay rubies, watch a rewarded video for one life, or
 * ask friends. Buying first syncs the ruby balance with the server when the user has a login id,
 * then runs Pay. Pay either completes the purchase or opens the ruby bank. The buy button is
 * disabled while a purchase is in flight and re-enabled by the success, fail or network-fail
 * paths. A pay-change event hides the ads button and moves the buy button to the center.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetMoreLives : Dialog
{
    public new static GetMoreLives Instance
    {
        get
        {
            if (_instance == null) Dialog.SetInstance<GetMoreLives>(out _instance);
            return _instance;
        }
    }


    #region Fields

    /// <summary>
    /// Anchored position the buy button is moved to once the ads button is removed.
    /// </summary>
    Vector2 center_position = new Vector2(242, -417);

    static GetMoreLives _instance;

    public Image popupBG;

    public Button buttonAskIdle;

    public Button buttonMoreLives;

    public Text textFieldAsk;

    public Text textFieldBuyBtn;
    public Text tf_decr_top;
    public Text tf_decr_bot;
    public Text tf_free;
    public Text tf_Title;
    public Text tf_price;
    public Image heart;
    public Button buttonAds;

    RectTransform temp_Btn_buy;
    RectTransform temp_Btn_ads;

    #endregion

    #region Methods

    public override void Awake()
    {
        GetMoreLives._instance = this;
        buttonClose = gameObject.transform.FindChild("Main/buttonClose").gameObject.GetComponent<Button>();
        buttonClose.onClick.AddListener(OnClose);
        buttonAskIdle.onClick.AddListener(ShowAskFriends);
        base.Awake();
        buttonMoreLives.onClick.AddListener(BuyLivesHandler);
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        
        UpdateLocalization();
        buttonAds.onClick.AddListener(ClickVideoAds);
        temp_Btn_buy = buttonMoreLives.GetComponent<RectTransform>();
        temp_Btn_ads = buttonAds.GetComponent<RectTransform>();
        GameEvents.ChangePay += DesableFreeAds; 
    }

    void OnClose()
    {
        // Closing with zero lives reports a no-lives event for the next level, which is the count
        // of played levels plus one.
        WDebug.Log("OnClose no lives = " + Main.user.lives);
        if (Main.user.lives == 0)
        {
            EventAnalysis.NoLives(Main.user.levelsHistory.Count + 1);
        }
    }

    void DesableFreeAds()
    {
        temp_Btn_buy.anchoredPosition = center_position;
        temp_Btn_ads.gameObject.SetActive(false);
    }

    void ClickVideoAds()
    {
        // The button stays disabled until Reward or AdsFail runs, which stops repeated taps from
        // starting several videos.
        buttonAds.interactable = false;
        
        // The progress argument is 1 minus the stored remaining views over the total. With a total
        // of 3 and 2 stored it is 1 - 2/3, about 0.33; the float cast keeps that division from
        // truncating to 0.
        VideoAdsManager.Instance.ShowVideo("lives_ads", FreeEditionConfig.COUNT_LIVES_REVIEW, Reward, AdsFail,
            1f - (float)PlayerPrefs.GetInt("lives_ads", FreeEditionConfig.COUNT_LIVES_REVIEW) / FreeEditionConfig.COUNT_LIVES_REVIEW, TypeAds.Test, AdsConfig.REWARD_LIVES);
    }

    void AdsFail()
    {
        buttonAds.interactable = true;
    }

    void Reward()
    {
        buttonAds.interactable = true;
        EventAnalysis.AdsAnalytics("Lives", VideoAdsManager.Instance.currentAds.ToString());
        // A watched video grants exactly one life, then closes the dialog.
        Main.user.lives++;
        DialogManager.HideDialog(this);
    }
    void BuyLivesHandler()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        buttonMoreLives.interactable = false;
        EventAnalysis.flurryController.Events(EventAnalysis._Lives_Refill, new string[] { "level", (Main.user.levelsHistory.Count + 1).ToString(), "price", ShopGoods.GetItemPrice(Booster.ITEM_LIFE).ToString() });

        // With a login id, the server's coin value replaces the local ruby balance before paying.
        // OnFail is hooked only for this request and unhooked again in the callback.
        if (Main.user.lastLoginId != string.Empty)
        {
            Http.OnFail += OnFail;
            LevelPreloaderAnimation.Instance.Init(true);
            ServerAPI.SyncCoin(json =>
            {
                Main.user.ruby = (int)json["coins"].n;
                Http.OnFail -= OnFail;
                LevelPreloaderAnimation.Instance.Init(false);

                // A successful Pay is saved back to the server with an empty callback; a failed
                // one re-enables the button through Fail.
                if (Pay())
                    ServerAPI.SaveBalance(obj =>

                    { return; }, 0);
                else Fail();
            });
        }

        else
            Pay();
        // Online, the sync reply turns it back on (OnBuySuccess, Fail or OnFail), so a second tap
        // cannot pay twice.
        if (Main.user.lastLoginId == string.Empty && Main.user.ruby < ShopGoods.GetItemPrice(Booster.ITEM_LIFE))
            buttonMoreLives.interactable = true;
    }

    void OnBuySuccess()
    {
        // Success fills lives to maxLives and also adds 10000 coins.
        Main.user.lives = Main.user.maxLives;
        Main.user.coins += 10000;
        buttonMoreLives.interactable = true;
        DialogManager.HideDialog(this);
        DialogManager.HideDialog(GetMoreLives.Instance);
    }

    void Fail()
    {
        buttonMoreLives.interactable = true;
    }

    private bool Pay() {
        // Price is re-read from ShopGoods for each check, deduction and report. If the rubies are
        // not enough, the ruby bank opens and false is returned, leaving the balance untouched.
        if (Main.user.ruby >= ShopGoods.GetItemPrice(Booster.ITEM_LIFE))
        {
            Main.user.ruby -= ShopGoods.GetItemPrice(Booster.ITEM_LIFE);
            EventAnalysis.AdsInAppPurchase("Lives", "Lives", 5, ShopGoods.GetItemPrice(Booster.ITEM_LIFE), "Ruby");
            OnBuySuccess();
            return true; 
        }
        else Bank.Instance.InitInfo(TypeBank.Rubys,EventAnalysis.NO_LIVES_WINDOW); return false;
    }

    /// <summary>
    /// The dialog is hidden in both branches, after either the ask-for-help or the not-connected
    /// dialog has been opened.
    /// </summary>
    void ShowAskFriends()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        if (Main.user.isLoggedOn)
           AskForHelp.Instance.InitInfo(TypeHelp.Life);
        else AskFriendsNotConnect.Instance.InitInfo(TypeHelp.Life);        
            DialogManager.HideDialog(this);
    }

    internal void InitInfo() {
        // Nothing happens at full lives. Otherwise the ads button is re-enabled and the price
        // label refreshed before showing.
        if (Main.user.lives < Main.user.maxLives)
        {
            buttonAds.interactable = true;
            SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
            tf_price.text = ShopGoods.GetItemPrice(Booster.ITEM_LIFE).ToString();
            DialogManager.ShowDialog(this);
        }
    }

    /// <summary>
    /// Runs on a network failure during the sync. It unsubscribes itself so it fires once per
    /// attempt, then stops the preloader and shows a no-internet alert.
    /// </summary>
    public void OnFail()
    {
        buttonMoreLives.interactable = true;
        Http.OnFail -= OnFail;
        LevelPreloaderAnimation.Instance.Init(false);
        Alert.Instance.ShowMessage(Localization.t("no_internet"), string.Empty, null);
    }


    public void UpdateLocalization() {
        tf_free.text = Localization.t("free_module_free");
        textFieldAsk.text = Localization.t("button_ask_lives");
        tf_Title.text = Localization.t("getMoreLives_title");
        tf_decr_top.text = Localization.t("popup_getLives_descr_1");
        tf_decr_bot.text = Localization.t("popup_getLives_descr_2");
        textFieldBuyBtn.text = Localization.t("popup_getLives_btn_buy");
    }
    public override void DestroyDialog() {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        GameEvents.ChangePay -= DesableFreeAds;
        _instance = null;
        base.DestroyDialog();
    }
    #endregion
}
