/*
 * Grants a pending gift and announces it in a dialog. SetGift only records the gift type and
 * amount; ShowGift applies it and shows the dialog, and only when a gift is pending and
 * DialogManager reports it is ready. Coins are added locally. Rubies go through the server when
 * the user has a login id, with the balance taken back from the reply. Booster types raise that
 * booster's count.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class NotificationGift : Dialog
{

    public Image popupBG;
    public Button buttonContinue;
    public Text textFeidlContinue;

    public Text tf_descr;

	public Image icon;
	public Image bant;
	public Text tf_title;
	public Text tf_count;
    TypeGiftNotif currentType;
	int countGifts;
    private static NotificationGift _instance;
    public static NotificationGift Instance
    {
        get
        {
            if (_instance == null)
            {
                SetInstance<NotificationGift>(out _instance);
            }

            return _instance;
        }
    }

    public override void Awake()
    {
        _instance = this;
        buttonClose = gameObject.transform.FindChild("Main/buttonClose").gameObject.GetComponent<Button>();
        base.Awake();
        buttonContinue.onClick.AddListener(OnButtonContinueClick);
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();

    }

    void OnButtonContinueClick()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        DialogManager.HideDialog(this);
       
        
    }

    public void UpdateLocalization()
    {
        textFeidlContinue.text = Localization.t("notif_button");
        tf_title.text = Localization.t("notif_title");
		tf_descr.text = Localization.t ("notif_description");
    }
	public void SetGift(TypeGiftNotif tg,int countG)
    {
        currentType = tg;
		countGifts = countG;
    }
	public void ShowGift(){

        // This external update runs on every call, even when no gift is pending or the dialog
        // cannot be shown yet.
        OneSignalController.UpdateGift();
		if (currentType != TypeGiftNotif.NONE && DialogManager.isReadyShowed ()) {
			Booster booster = null;
        // The banner is shown for every gift type except coins.
        bant.enabled=true;
			switch (currentType) {
			case TypeGiftNotif.COINS:
				icon.sprite = GameConfig.TYPE_GOODS [2];
                Main.user.coins += countGifts;
                bant.enabled=false;
				break;
			case TypeGiftNotif.RUBYS:
				icon.sprite = GameConfig.TYPE_GOODS [3];
                if (Main.user.lastLoginId != String.Empty)
                {
                    // The server reply replaces the local ruby balance with its "coins" value
                    // instead of adding locally; without a login id the count is added on the
                    // device.
                    ServerAPI.SaveBalance(delegate(JSONObject json)
                    {
                        Main.user.ruby = (int)json["coins"].n;
                    }, countGifts);

                }
                else{ Main.user.ruby += countGifts; }
				break;
			case TypeGiftNotif.SHARP:
				booster = BoosterFullPointer.instance;
				break;
			case TypeGiftNotif.WATER:
				booster = BoosterAquaBall.instance;
				break;
			case TypeGiftNotif.FIRE:
				booster = BoosterFireBall.instance;
				break;
			case TypeGiftNotif.LIGHT:
				booster =BoosterLightBall.instance;
				break;
			}
			if (booster!=null) {
				booster.SetIcon(icon);
				booster.count+=countGifts;
				booster.UpdateCount ();
				// Boosters show the amount with an "x" prefix; coins and rubies show the bare
				// number.
				tf_count.text = "x" + countGifts;
			} else {
				tf_count.text =countGifts+ "";
			}
            // Clearing the type means a later call shows nothing until SetGift runs again, so each
            // gift is granted once.
            currentType = TypeGiftNotif.NONE;
			DialogManager.ShowDialog (this);
        }

	}
    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        _instance = null;
        base.DestroyDialog();
    }

}
