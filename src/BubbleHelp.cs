/*
 * Sells one extra bubble of a chosen colour for 6 rubies. InitInfo stores the colour and icon and
 * shows the dialog. A buy goes BuyBooster, then an optional server coin sync, then Pay. Pay
 * deducts the rubies and either saves the balance on the server or grants the bubble directly. The
 * grant adds the bubble to the shot manager and hides the dialog, while too few rubies opens the
 * ruby bank.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class BubbleHelp : Dialog
{

    /// <summary>
    /// Assigned in Awake and cleared in DestroyDialog; the Instance getter calls SetInstance only
    /// while it is null.
    /// </summary>
    private static BubbleHelp _instance;
    public Image popupBG;
    public Text tfBootsterName;
    public Text tfBoosterHint;
    public Button buttonBuy;
    public Text tf_price;
    public Image boosterIconHolder;
    public Image icon;
    [HideInInspector]
    public Text TitlePopup;
    

    public static BubbleHelp Instance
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
        buttonClose.onClick.AddListener(Close);
        buttonBuy.onClick.AddListener(BuyBooster);

        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
    }
    void Close()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
    }
    void Update()
    { }
    public void BuyBooster()
    {

        buttonBuy.interactable = false;
        // With a login id, the ruby balance is first replaced by the server's value, so that Pay
        // checks the current amount.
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
        // The price 6 is written here, in the analytics call and in InitInfo's price text; all
        // three must change together.
        if (Main.user.ruby >= 6)
        {
            Main.user.ruby -= 6;
            EventAnalysis.AdsInAppPurchase("Bubble","AddBubble", 1,6, "Ruby");

            // Facebook or login-id users get the bubble only after the server accepts the new
            // balance; everyone else gets it at once.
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
            buttonBuy.interactable = true;
            Bank.Instance.InitInfo(TypeBank.Rubys,EventAnalysis.EXTRA_BUBBLE);
        }
    }
    /// <summary>
    /// Shows the preloader until the server answers or OnFail hides it. On success it replaces
    /// rubies with the server's "coins" value and grants the bubble.
    /// </summary>
    public void BuyBoosters()
    {
        Http.OnFail += OnFail;
        LevelPreloaderAnimation.Instance.Init(true);
        ServerAPI.SaveBalance((obj) =>
                              {
            Http.OnFail -= OnFail;
            Main.user.ruby = (int)obj["coins"].n;
            BuyBoosterRespond();
            LevelPreloaderAnimation.Instance.Init(false);
        },0);
    }
    void BuyBoosterRespond()
    {
        // Uses the colour stored by InitInfo.
        LevelManager.Instance.shotManager.AddFirstBubble(currentColor);
        buttonBuy.interactable = true;
        DialogManager.HideDialog(this);
    }
    /// <summary>
    /// Shared failure handler for both network calls. It unsubscribes itself, turns the buy button
    /// back on, calls the optional onFailCallback, hides the preloader and shows the no_internet
    /// alert.
    /// </summary>
    public void OnFail()
    {
        buttonBuy.interactable = true;
        Http.OnFail -= OnFail;
        if (onFailCallback != null)
            onFailCallback();
        LevelPreloaderAnimation.Instance.Init(false);
        Alert.Instance.ShowMessage(Localization.t("no_internet"), string.Empty);
    }
    public System.Action callback;
    public System.Action onFailCallback;
    int currentBoosterId;

    /// <summary>
    /// Must run before a buy so that currentColor holds the colour to add.
    /// </summary>
    internal void InitInfo(int color, Sprite img)
    {
        buttonBuy.interactable = true;
        icon.sprite = img;
        tf_price.text = "6";
        currentColor = color;
        DialogManager.ShowDialog(this);
    }
    public int currentColor;
    public void UpdateLocalization()
    {
        buttonBuy.transform.Find("textField").GetComponent<Text>().text = Localization.t("button_buy");
        TitlePopup.text = Localization.t("popup_bubble_title");
        tfBoosterHint.text = Localization.t("popup_bubble_descr");
    }

    /// <summary>
    /// Undoes the localization subscription and clears the instance, so the next Instance access
    /// creates the dialog again.
    /// </summary>
    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        buttonBuy.onClick.RemoveAllListeners();
        _instance = null;
        base.DestroyDialog();
    }	
}
