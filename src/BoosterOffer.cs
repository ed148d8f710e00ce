/*
 * Sells one booster through a popup, for coins and rubies or for a rewarded video. InitInfo must
 * run first: it stores the booster, fills the texts from the booster's shop item, hides the high
 * scores and places the buttons. A buy goes BuyBooster, then an optional server coin sync, then
 * Pay, which checks and deducts the balance. Pay then confirms the purchase on the server through
 * BuyBoosters or grants it at once through BuyBoosterRespond, which adds the item count and hides
 * the dialog. Network failures reach OnFail through a temporary Http.OnFail subscription, and the
 * video path ends in Reward or AdsFail.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class BoosterOffer : Dialog
{

    /// <summary>
    /// Assigned in Awake and cleared in DestroyDialog; the Instance getter calls SetInstance only
    /// while it is null.
    /// </summary>
    private static BoosterOffer _instance;
    public Image popupBG;
    public Text tfBootsterName;
    public Text tfBoosterHint;
    public Button buttonBuy;
    public Text tf_price;
    public Text tf_count;
    public Text tf_free;
    public Image boosterIconHolder;
    public Image icon;
    bool needShowHighScores;
    [HideInInspector]
    bool BoosterMenu=false;
    [HideInInspector]
    public Text TitlePopup;
    /// <summary>
    /// Read by every purchase and reward path, so a buy or video click before InitInfo has no
    /// booster to act on.
    /// </summary>
    public Booster  currentBooster;
    public Button buttonAds;
    public static  BoosterOffer Instance
    {
        get
        {
            if (_instance == null)
                SetInstance(out _instance);
            return _instance;
        }
    }

    public override void Awake()
    {
        _instance = this;
        buttonClose = gameObject.transform.FindChild("Main/buttonClose").gameObject.GetComponent<Button>();
        base.Awake();
        // Removing each handler before adding it keeps the close and buy handlers registered once
        // if Awake runs again.
        buttonClose.onClick.RemoveListener(Close);
        buttonBuy.onClick.RemoveListener(BuyBooster);

        buttonClose.onClick.AddListener(Close);
        buttonBuy.onClick.AddListener(BuyBooster);
        buttonAds.onClick.AddListener(ClickVideoAds);

        // Both subscriptions are undone in DestroyDialog.
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        GameEvents.ChangePay += DesableFreeAds;
        UpdateLocalization();
        temp_Btn_buy = buttonBuy.GetComponent<RectTransform>();
        temp_Btn_ads = buttonAds.GetComponent<RectTransform>();
    }
    /// <summary>
    /// Buy button positions: the right one is used while the ads button is visible, the centre one
    /// when it is hidden.
    /// </summary>
    Vector2 pos_btn_right = new Vector2(339, -410);
    Vector2 pos_btn_centr = new Vector2(250, -410);
    RectTransform temp_Btn_buy;
    RectTransform temp_Btn_ads;
    void Close()
    {
        if (needShowHighScores)
            HighScores.Instance.InitInfo();
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
    }
    void ClickVideoAds()
    {
        // Stays disabled until Reward or AdsFail turns it back on, so a second video cannot be
        // requested meanwhile.
        buttonAds.interactable = false;
		int count = PlayerPrefs.GetInt("offer_ads", FreeEditionConfig.COUNT_BOOSTERS_REVIEW);
		// The float casts avoid integer division. With COUNT_BOOSTERS_REVIEW 3 and a stored count
		// of 1 the fill is 1 - 1/3 ≈ 0.67; with no stored value the count defaults to the total
		// and the fill is 0.
		float fill_Amount=1f-(float)count/(float)FreeEditionConfig.COUNT_BOOSTERS_REVIEW;
		
		VideoAdsManager.Instance.ShowVideo("offer_ads",FreeEditionConfig.COUNT_BOOSTERS_REVIEW, Reward, AdsFail, fill_Amount, TypeAds.Test, AdsConfig.REWARD_BOOSTER);
    }
    void AdsFail()
    {
        buttonAds.interactable = true;
    }
    void Reward()
    {
		
        buttonAds.interactable = true;
        EventAnalysis.AdsAnalytics(currentBooster.type.ToString(), VideoAdsManager.Instance.currentAds.ToString());
            // A video reward grants the item's count_free rather than the paid count.
            currentBooster.count += ShopGoods.GetItemById(currentBooster.id).count_free;
            currentBooster.UpdateCount();
            buttonBuy.interactable = true;
        DialogManager.HideDialog(this);

    }
    /// <summary>
    /// Runs on GameEvents.ChangePay: it hides the ads button and centres the buy button.
    /// </summary>
    void DesableFreeAds()
    {
        buttonAds.gameObject.SetActive(false);
        temp_Btn_buy.anchoredPosition = pos_btn_centr;
    }
    public void BuyBooster()
    {
        
        // Turned back on only by BuyBoosterRespond, by the branch for too little money in Pay, or
        // by OnFail.
        buttonBuy.interactable = false;
        // With a login id, the ruby balance is first replaced by the server's "coins" value so
        // that Pay checks the current amount; OnFail is subscribed only while that request runs.
        if (Main.user.lastLoginId != string.Empty)
        {
            Http.OnFail += OnFail;
            ServerAPI.SyncCoin((json) =>
                               {
                Http.OnFail -= OnFail;
                Main.user.ruby = (int)json["coins"].n;
                Pay();
            });
        }
        else
        {
            Pay();
        }
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
    }
    void Pay()
    {
        GoodsEntity entity = ShopGoods.GetItemById(currentBooster.id);
        // Both prices must be covered at once. For example, with cost_coins 0, cost_ruby 5 and 3
        // rubies the check fails.
        if (Main.user.coins >= entity.cost_coins && Main.user.ruby>=entity.cost_ruby  )
        {
            Main.user.coins -= entity.cost_coins;
            Main.user.ruby -= entity.cost_ruby;
            // The currency is reported as "Coins" only when the coin cost is higher; equal costs
            // are reported as "Ruby".
            EventAnalysis.AdsInAppPurchase(currentBooster.type.ToString(), "Booster", entity.count, entity.cost_coins+entity.cost_ruby, entity.cost_coins > entity.cost_ruby ? "Coins" : "Ruby");
            if (entity.cost_coins > 0)
            {
                SoundCollection.PlaySound(SoundEffects.WISH_BUY);
                
            }
            else
            {
                SoundCollection.PlaySound(SoundEffects.WISH_BUY_SPECIAL);
                
            }


            // Facebook or login-id users confirm the purchase on the server; everyone else gets
            // the booster immediately.
            if (FB.IsLoggedIn || Main.user.lastLoginId != string.Empty)
            {
                BuyBoosters();
            }
            else
            {
                BuyBoosterRespond();
            }
        }
        else
        {
            // If the coins are enough, the shortfall must be rubies, so the bank opens on rubies;
            // otherwise it opens on coins. In the example above 0 coins are needed, so the bank
            // shows rubies.
            TypeBank type = Main.user.coins >= entity.cost_coins ? TypeBank.Rubys : TypeBank.Coins;
            buttonBuy.interactable = true;
            Bank.Instance.InitInfo(type, currentBooster.chooseOnLevelStart ? EventAnalysis.PRE_BOOST : EventAnalysis.ING_BOOSTS);
        }
    }
    /// <summary>
    /// Shows the preloader until the server answers or OnFail hides it. On success it replaces
    /// rubies with the server balance, detaches the Facebook handlers and grants the booster.
    /// </summary>
    public void BuyBoosters()
    {
        Http.OnFail += OnFail;
        LevelPreloaderAnimation.Instance.Init(true);
        ServerAPI.BuyItems((jsonBalance) => {
            Http.OnFail -= OnFail;
            Main.user.ruby = (int)jsonBalance["coins"].n;
            FacebookController.onConnectCanceled -= OnConnectCanceled;
            FacebookController.onConnectSuccess -= SendBuyBooster;
            BuyBoosterRespond();
            LevelPreloaderAnimation.Instance.Init(false);
        }, ShopGoods.GetItemById(currentBooster.id).id);

    }
    void BuyBoosterRespond()
    {
        // Grants the paid item count; the dialog is hidden at the end of this method.
        currentBooster.count += ShopGoods.GetItemById(currentBooster.id).count;
        int price = ShopGoods.GetItemPrice(currentBooster.id);
        currentBooster.UpdateCount();
        if (!BoosterMenu)
            EventAnalysis.flurryController.Events(EventAnalysis._Buy_Booster_Success, new string[]{ "level",Level.Instance.current.id.ToString(),"boost",currentBooster.type.ToString(),"price",price.ToString()});
        else
        {
            WDebug.LogError(EventAnalysis._Booster_Popup_Buy);
            EventAnalysis.flurryController.Events(EventAnalysis._Booster_Popup_Buy, new string[]{"level", Level.Instance.current.id.ToString(), "boost", currentBooster.type.ToString(), "price", price.ToString()});
        }
        buttonBuy.interactable=true;
        DialogManager.HideDialog(this);

    }
    /// <summary>
    /// Reports a failure and detaches both Facebook handlers so that neither fires again for this
    /// purchase.
    /// </summary>
    void OnConnectCanceled()
    {
        OnFail() ;
        FacebookController.onConnectCanceled -= OnConnectCanceled;
        FacebookController.onConnectSuccess -= SendBuyBooster;
    }

    /// <summary>
    /// Runs after a Facebook connect succeeds. It detaches both Facebook handlers, buys the shop
    /// item found by currentBoosterId, stores the returned ruby balance and invokes callback.
    /// </summary>
    void SendBuyBooster()
    {
        FacebookController.onConnectCanceled -= OnConnectCanceled;
        FacebookController.onConnectSuccess -= SendBuyBooster;
        Http.OnFail += OnFail;
        ServerAPI.BuyItems((jsonBalance) =>
                           {
            try
            {
                Http.OnFail -= OnFail;
            }
            catch
            {
            }
            Main.user.ruby = (int)jsonBalance["coins"].n;
            callback.Invoke();
        }, ShopGoods.GetItemById(currentBoosterId).id);
    }
    /// <summary>
    /// Shared failure handler for the network paths. It unsubscribes itself, turns the buy button
    /// back on, calls the optional onFailCallback, hides the preloader and shows the no_internet
    /// alert.
    /// </summary>
    public void OnFail()
    {
        buttonBuy.interactable=true;
        Http.OnFail -= OnFail;
        if (onFailCallback != null)
            onFailCallback();
        LevelPreloaderAnimation.Instance.Init(false);
        Alert.Instance.ShowMessage(Localization.t("no_internet"), string.Empty);
    }
    public System.Action callback;
    public System.Action onFailCallback;
    int currentBoosterId;

    internal void InitInfo(Booster booster, bool editFlurry=false)
    {
        BoosterMenu = editFlurry;
        buttonAds.interactable = true;

        buttonBuy.interactable = true;
        booster.SetIcon(icon);
        // TYPE_GOODS[0] is shown when the item has a coin price, TYPE_GOODS[1] otherwise.
        buttonBuy.transform.FindChild("coin").GetComponent<Image>().sprite = ShopGoods.GetItemById(booster.id).cost_coins>0? GameConfig.TYPE_GOODS[0] : GameConfig.TYPE_GOODS[1];

        tfBootsterName.text = booster.title;
        tfBoosterHint.text = booster.hintText;
        // Shows the paid item count, for example "x3" for a count of 3.
        tf_count.text = "x"+ShopGoods.GetItemById(booster.id).count.ToString();
        tf_price.text = ShopGoods.GetItemPrice(booster.id).ToString();
        currentBooster = booster;
        // High scores are hidden while this popup is open and reopened by Close, if they showed.
        needShowHighScores = false;
        if (HighScores.Instance.gameObject.activeSelf)
        {
            needShowHighScores = true;
            HighScores.Instance.HideThis();
        }
        // The ads button is laid out only for non-paying users when prizes exist and ads can show;
        // otherwise it keeps its previous state and position.
        if (!Main.user.Pays && FreeEditionConfig.COUNT_PRIZE > 0 && AdsConfig.CanShow)
        {
			if(!ShopGoods.GetItemById(booster.id).show_ads)
			{
				buttonAds.gameObject.SetActive(false);
				buttonBuy.GetComponent<RectTransform>().anchoredPosition = pos_btn_centr;
			}
			else
			{
				buttonAds.gameObject.SetActive(true);
				buttonBuy.GetComponent<RectTransform>().anchoredPosition = pos_btn_right;
			}
        }
        DialogManager.ShowDialog(this);
    }

    public void UpdateLocalization()
    {
        tf_free.text = Localization.t("free_module_free");
        buttonBuy.transform.Find("textField").GetComponent<Text>().text = Localization.t("button_buy");
    }

    /// <summary>
    /// Undoes the Awake subscriptions and clears the instance, so the next Instance access creates
    /// the dialog again through SetInstance.
    /// </summary>
    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        GameEvents.ChangePay -= DesableFreeAds;
        buttonBuy.onClick.RemoveAllListeners();
        _instance = null;
        base.DestroyDialog();
    }	
}
