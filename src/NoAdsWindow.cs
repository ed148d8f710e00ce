/*
 * Offers the player removal of ads. InitInfo shows the dialog only when the user has not paid, and
 * Continue hides it and opens the bank on its ruby tab with "no_ads_window" as the source. Closing
 * runs the shared close handler and also sends an analytics event with action "close".
 */
using UnityEngine;
using UnityEngine.UI;

public class NoAdsWindow : Dialog
{
    private static NoAdsWindow _instance;

    public Image popupBG;
    public Button buttonContinue;

    public Text tf_title;
    public Text tf_descr;
    public Text tf_button;

    public static NoAdsWindow Instance
    {
        get
        {
            if (_instance == null)
            {
                SetInstance<NoAdsWindow>(out _instance);
            }

            return _instance;
        }
    }

    public override void Awake()
    {
        _instance = this;

        buttonClose = gameObject.transform.FindChild("buttonClose").gameObject.GetComponent<Button>();
        buttonClose.onClick.AddListener(OnBtnCloseClick);
        // Two listeners on close: the dialog's own handler and the analytics call below.
        buttonClose.onClick.AddListener(ClosePopup);
        base.Awake();
        buttonContinue.onClick.AddListener(OnButtonContinueClick);
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
    }

    void ClosePopup()
    {
      EventAnalysis.DevToDevEvent(EventAnalysis._No_Ads_popup,
                                  new object[] {"action", "s", "close"});
    }

    void OnButtonContinueClick()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        DialogManager.HideDialog(this);

        Bank.Instance.InitInfo(TypeBank.Rubys, "no_ads_window");
    }
    
    public void UpdateLocalization()
    {
        tf_button.text = Localization.t("popup_bank_title");
        tf_title.text = Localization.t("noAds_title");
        tf_descr.text = Localization.t("noAds_descr");

    }
    public void InitInfo()
    {
        // Paying users never see this dialog.
        if (Main.user.Pays)
        {
            return;
        }
        else
        {
            DialogManager.ShowDialog(this);

        }
    }
    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        _instance = null;
        base.DestroyDialog();
    }
}
