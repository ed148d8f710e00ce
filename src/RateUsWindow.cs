/*
 * Asks the player to rate the game and saves the answer as an int under RateUsStatus. InitInfo
 * shows the window only when the device is online and the saved answer is Later, which is also the
 * default. Otherwise it goes straight to LevelCompleted.InitInfo. OnHide makes the same call, so
 * the level-completed flow continues after any button. The window rescales on orientation changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RateUsWindow : Dialog
{

    /// <summary>
    /// Stored as ints: Rate 0, Later 1, Never 2.
    /// </summary>
    public enum Status
    {
        Rate, Later, Never
    }

    private static RateUsWindow _instance;
    public Image popupBG;
    public RectTransform rect;
    public Text text_title;

    public Button RateUs;
    public Button Later;
    public Button NoThanks;


    public Text text_RateUs;
    public Text text_Later;
    public Text text_NoThanks;

    public Status status;

    public static RateUsWindow Instance
    {
        get
        {
            if (_instance == null)
                Dialog.SetInstance(out _instance);
            return _instance;

        }
    }

    // Use this for initialization 
    public override void Awake()
    {
        _instance = this;
        base.Awake();
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        GameEvents.OnScreenSizeChanged += ChangeOrient;
        RateUs.onClick.AddListener(ClickRateUs);
        Later.onClick.AddListener(ClickLater);
        NoThanks.onClick.AddListener(ClickNever);
        UpdateLocalization();
        ChangeOrient();
        // Read last, so a player with nothing saved starts at Later and is eligible.
        status = (Status)PlayerPrefs.GetInt("RateUsStatus", (int)Status.Later);
    }

    /// <summary>
    /// After the base centering, the inner rect is put back at the anchor origin.
    /// </summary>
    protected override void setCenterPos()
    {
        base.setCenterPos();
        rect.anchoredPosition = Vector3.zero;
    }

    public void UpdateLocalization()
    {
        text_title.text = Localization.t("popup_rateus_title");
        text_RateUs.text = Localization.t("popup_rateus_buttonRate");
        text_Later.text = Localization.t("popup_rateus_buttonLater");
        text_NoThanks.text = Localization.t("popup_rateus_buttonNoThanks");
    }

    /// <summary>
    /// Landscape uses 60% of the screen; portrait and square screens use 80%.
    /// </summary>
    void ChangeOrient()
    {
        if (Screen.width > Screen.height)
            Resize(0.6f);
        else
            Resize(0.8f);
    }

    /// <summary>
    /// Status and local storage are saved before leaving for the store page, and Rate keeps
    /// InitInfo from ever showing the window again.
    /// </summary>
    private void ClickRateUs()
    {
        status = Status.Rate;
        PlayerPrefs.SetInt("RateUsStatus", (int)status);
        DialogManager.HideDialog(this);
        LocalStorage.Save(false);
        Application.OpenURL("market://details?id=" + RateUsSetting.getAndroidID());
        Analytics("Rate");
    }

    /// <summary>
    /// Later keeps the window eligible at the next InitInfo call.
    /// </summary>
    private void ClickLater()
    {
        status = Status.Later;
        PlayerPrefs.SetInt("RateUsStatus", (int)status);
        Analytics("Later");
        DialogManager.HideDialog(this);
    }

    private void ClickNever()
    {
        status = Status.Never;
        PlayerPrefs.SetInt("RateUsStatus", (int)status);
        Analytics("Never");
        DialogManager.HideDialog(this);
    }

    /// <summary>
    /// Flurry gets the plain level-history count, while DevToDev gets count + 1.
    /// </summary>
    private void Analytics(string reason)
    {
        EventAnalysis.flurryController.Events(EventAnalysis._RateUs_Choice,
            new string[] { "level", Main.user.levelsHistory.Count.ToString(), "type", reason });

        EventAnalysis.DevToDevEvent(EventAnalysis._RateUs_Choice,
            "Level", "i", Main.user.levelsHistory.Count + 1,
            "Reason", "s", reason);
    }

    /// <summary>
    /// For a 600x400 background on a 1080x1920 portrait screen at 0.8, this gives min(1.8*0.8,
    /// 4.8*0.8) = 1.44.
    /// </summary>
    private void Resize(float factor)
    {
        var rTransformMain = popupBG.gameObject.GetComponent<RectTransform>();
        float rTransformWidth = rTransformMain.sizeDelta.x;
        float rTransformHeight = rTransformMain.sizeDelta.y;
        float scaleX = Screen.width / rTransformWidth;
        float scaleY = Screen.height / rTransformHeight;
        float scaleFactor = Mathf.Min(scaleX * factor, scaleY * factor);
        var rTransform = gameObject.GetComponent<RectTransform>();
        rTransform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
    }

    internal void InitInfo()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable && status == Status.Later)
        {
            DialogManager.ShowDialog(this);
        }
        else
        {
            LevelCompleted.Instance.InitInfo();
        }

    }

    /// <summary>
    /// Removes every listener added in Awake before clearing the instance.
    /// </summary>
    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        GameEvents.OnScreenSizeChanged -= ChangeOrient;
        RateUs.onClick.RemoveListener(ClickRateUs);
        Later.onClick.RemoveListener(ClickLater);
        NoThanks.onClick.RemoveListener(ClickNever);
        _instance = null;
        base.DestroyDialog();
    }

    /// <summary>
    /// Runs on every hide whichever button closed the window, and does not call the base OnHide.
    /// </summary>
    public override void OnHide()
    {
        LevelCompleted.Instance.InitInfo();
    }

}
