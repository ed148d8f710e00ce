/*
 * Holds two booster dialogs. BoosterGift shows a booster given for free and adds one to its count.
 * BoosterHelp offers a randomly chosen unlocked booster for sale, or skips straight to LevelStart.
 * Buy syncs the balance for logged-in users, Pay checks and deducts coins, and BuyBoosterRespond
 * credits the booster and opens BoosterBought.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoosterGift : Dialog
{
    private static BoosterGift _instance;
    public Image popupBG;
    public Button buttonContinue;
    public Text textFeidlContinue;
    public Text tf_descr;
    public Text tf_booster_name;
    public Image icon;
    public Text tf_title;
    public Text tf_count;

    public static BoosterGift Instance
    {
        get
        {
            if (_instance == null)
            {
                SetInstance(out _instance);
            }
            return _instance;
        }
    }

    public override void Awake()
    {
        _instance = this;

        buttonClose = base.gameObject.transform.FindChild("Main/buttonClose").gameObject.GetComponent<Button>();
        base.Awake();
        buttonContinue.onClick.AddListener(OnButtonContinueClick);

        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
    }

    private void OnButtonContinueClick()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        DialogManager.HideDialog(this);
    }

    public void UpdateLocalization()
    {
        textFeidlContinue.text = Localization.t("button_continue");
        tf_descr.text = Localization.t("general_GiftForPlayerWindow_tfHaveGift");
        tf_title.text = Localization.t("general_GiftForPlayerWindow_tfTitle");
    }

    public void InitInfo(Booster boost)
    {
        boost.SetIcon(icon);
        // The gift is credited as soon as the dialog opens, before the player presses continue.
        boost.count += 1;
        boost.UpdateCount();
        tf_booster_name.text = boost.title;
        DialogManager.ShowDialog(this);
    }

    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        _instance = null;
        base.DestroyDialog();
    }
}

public class BoosterHelp : Dialog
{
    private static BoosterHelp _instance;
    public Image popupBG;
    public Text tf_title;
    public Text tf_price;
    public Button buttonBuyIdle;
    public Text tf_buttonBuy;
    public Text tf_multiplier;
    public Image boosterHolder;
    public Image icon;
    private Booster booster;

    public static BoosterHelp Instance
    {
        get
        {
            if (_instance == null)
            {
                SetInstance(out _instance);
            }
            return _instance;
        }
    }

    public override void Awake()
    {
        _instance = this;

        buttonClose = transform.FindChild("buttonClose").GetComponent<Button>();
        buttonClose.onClick.AddListener(Close);

        buttonBuyIdle.onClick.AddListener(Buy);
        base.Awake();

        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
    }

    private void Close()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        // Closing goes straight on to the start screen of the current level.
        LevelStart.Instance.InitInfo(Level.Instance.current.id);
    }

    private void Buy()
    {
        buttonBuyIdle.interactable = false;
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        // Logged-in users pull the server balance first. OnFail is hooked around that call so a
        // failed request unlocks the button.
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
    }

    private void Pay()
    {
        // Coins are deducted locally before any server call is made.
        if (Main.user.coins >= ShopGoods.GetItemPrice(booster.id))
        {
            Main.user.coins -= ShopGoods.GetItemPrice(booster.id);
            // A Facebook login or a stored lastLoginId sends the purchase to the server; otherwise
            // it completes locally.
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
            buttonBuyIdle.interactable = true;
            // Not enough coins opens the bank on the ruby tab, tagged as an in-game booster
            // purchase.
            Bank.Instance.InitInfo(TypeBank.Rubys, EventAnalysis.ING_BOOSTS);
        }
    }

    public void BuyBoosters()
    {
        Http.OnFail += OnFail;
        ServerAPI.BuyItems((json) =>
        {
            Http.OnFail -= OnFail;
            Main.user.ruby = (int)json["coins"].n;
            BuyBoosterRespond();
        }, ShopGoods.GetItemById(booster.id).id);
    }

    /// <summary>
    /// Removes itself on failure, as the success callbacks do, and unlocks the buy button.
    /// </summary>
    public void OnFail()
    {
        buttonBuyIdle.interactable = true;
        Http.OnFail -= OnFail;
    }

    private void BuyBoosterRespond()
    {
        SoundCollection.PlaySound(SoundEffects.BUY_SPECIAL);
        // Adds the shop item's pack size, not one, so a pack count of 3 raises 2 boosters to 5.
        booster.count += ShopGoods.GetItemById(booster.id).count;
        booster.UpdateCount();
        int a = ShopGoods.GetItemPrice(booster.id);
        EventAnalysis.flurryController.Events(EventAnalysis._Buy_Booster_Success, "level", Level.Instance.current.id.ToString(), "boost", booster.type.ToString(), "price", a.ToString());
        WDebug.LogError(EventAnalysis._Buy_Booster_Success + " " + booster.type.ToString());
        buttonBuyIdle.interactable = true;
        DialogManager.HideDialog(this);
        BoosterBought.Instance.InitInfo(booster);
    }

    public void UpdateLocalization()
    {
        tf_title.text = Localization.t("popup_booster_help_title");
        tf_buttonBuy.text = Localization.t("button_buy");
    }

    private void Update()
    {
    }

    public void InitInfo()
    {
        // Board and bubble each get a quarter of the range, but only when that booster is unlocked
        // for the level's task type. Every other case falls back to the pointer; for example, rnd
        // 0.8 with the board locked gives the pointer.
        float rnd = Random.Range(0f, 1f);
        List<Booster> levelBoost = Booster.GetUnlockedBoosters(Level.Instance.current.taskType, false);
        if (rnd >= 0.75f && levelBoost.Contains(BoosterFullBoard.instance))
        {
            booster = BoosterFullBoard.instance;
        }
        else if (rnd >= 0.5f && rnd < 0.75f && levelBoost.Contains(BoosterFullBubble.instance))
        {
            booster = BoosterFullBubble.instance;
        }
        else 
        {
            booster = BoosterFullPointer.instance;
        }
        // The pointer fallback is not checked above. If it is also locked, the offer is skipped
        // and the level start screen opens instead.
        if (levelBoost.Contains(booster))
        {
            tf_price.text = ShopGoods.GetItemPrice(booster.id).ToString();
            // The multiplier shows the pack size, for example x3.
            tf_multiplier.text = "x" + ShopGoods.GetItemById(booster.id).count.ToString();

            booster.SetIcon(icon);
            DialogManager.ShowDialog(this);
        }
        else
        {
            LevelStart.Instance.InitInfo(Level.Instance.current.id);
        }
    }

    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        _instance = null;
        base.DestroyDialog();
    }
}
