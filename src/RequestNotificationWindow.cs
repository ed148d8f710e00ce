/*
 * Asks the player to allow push notifications after completing certain levels. CheckShow,
 * subscribed to LevelComplete, shows the window at level 1 and then every 5 levels while no
 * RequestNotification key is saved. Continue registers with OneSignal and saves the key, so the
 * window never returns. Closing only logs, so the window returns 5 levels later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RequestNotificationWindow : Dialog
{
    private static RequestNotificationWindow _instance;
    public Image popupBG;
    public Button buttonContinue;
    public Text tf_descr;
    private int _level;
    /// <summary>
    /// With these values the window can appear at levels 1, 6, 11 and so on.
    /// </summary>
    private int START_SHOW = 1;
    private int STEP_SHOW = 5;
    private string NAME_FIELD_SAVE = "RequestNotification";
    public static RequestNotificationWindow Instance
    {
        get
        {
            if (_instance == null)
                Dialog.SetInstance(out _instance);
            return _instance;
        }
    }

    public override void Awake()
    {
        _instance = this;
        base.Awake();
        buttonClose = gameObject.transform.FindChild("Main/buttonClose").gameObject.GetComponent<Button>();
        // The close button keeps the base handler and also logs the close below.
        buttonClose.onClick.AddListener(OnBtnCloseClick);
        buttonClose.onClick.AddListener(CloseButton);
        buttonContinue.onClick.AddListener(OnButtonContinueClick);
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        GameEvents.LevelComplete += CheckShow;
        UpdateLocalization();
    }

    private void OnButtonContinueClick()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        EventAnalysis.SimpleAnalytics(EventAnalysis._Notifrequest_custom_click,
            new string[] { "lvl", _level.ToString(), "button", "showPopup" });
        OneSignalController.Registration();
        // Only the presence of the key is checked, so storing 0 is enough to stop future shows.
        PlayerPrefs.SetInt(NAME_FIELD_SAVE, 0);
        DialogManager.HideDialog(this);
    }

    void CloseButton()
    {
        EventAnalysis.SimpleAnalytics(EventAnalysis._Notifrequest_custom_click,
            new string[] { "lvl", _level.ToString(), "button", "closePopup" });
    }

    public void UpdateLocalization()
    {
        tf_descr.text = Localization.t("notification_popup_descr");
    }

    /// <summary>
    /// For example, level 11 gives (11 - 1) % 5 == 0 and shows, while level 12 does not; levels
    /// below 1 never show.
    /// </summary>
    private void CheckShow(int level)
    {

        if (!PlayerPrefs.HasKey(NAME_FIELD_SAVE) && (level >= START_SHOW) && (level - START_SHOW) % STEP_SHOW == 0)
        {
            EventAnalysis.SimpleAnalytics(EventAnalysis._Notifrequest_custom_show, new string[] { "lvl", level.ToString() });
            // Kept for the "lvl" field logged by the button handlers.
            _level = level;
            InitInfo();
        }
    }

    public void InitInfo()
    {
        DialogManager.ShowDialog(this);
    }

    /// <summary>
    /// Drops both event subscriptions made in Awake.
    /// </summary>
    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        GameEvents.LevelComplete -= CheckShow;
        _instance = null;
        base.DestroyDialog();
    }

}
