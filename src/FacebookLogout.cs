/*
 * Dialog for logging out of Facebook. Its single action ends the Facebook session and resets the
 * game state that depends on it: message count, level chips on the map, and both server entity
 * lists. It then tells HighScores to refresh. Texts come from Localization on creation and on
 * every language change. DestroyDialog unhooks the event and the button and clears the static
 * instance, so the next Instance read creates the dialog again.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookLogout : Dialog {
    static FacebookLogout _instance;

    public Image popupBG;
    public Image iconFB;
    public Text tf_title;
    public Text tf_hint;
    public Button buttonArrowIdle;
    public Button buttonConnect;
    public Text tf_buttonConnect;
    public Image iconFBsmall;
    public Image icon;

    public static FacebookLogout Instance {
        get {
            if (_instance == null) Dialog.SetInstance<FacebookLogout>(out _instance);
            return _instance;
        }
    }

    public override void Awake() {
        _instance = this;

        buttonClose = transform.FindChild("buttonClose").GetComponent<Button>();
        buttonConnect.onClick.AddListener(Logout);

        base.Awake();
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
    }

    /// <summary>
    /// The server and message lists are cleared before HighScores.onConnectSuccess runs, so that
    /// call sees no stale friend data from the old session.
    /// </summary>
    void Logout() {
        FacebookInterface.Instance.Logout();
		Main.user.messages = 0;
		Map.Instance.UpdateLevelChips();
        DialogManager.HideDialog(this);
        ServerData.serverEntities.Clear();
        ServerData.messageEntities.Clear();
        HighScores.Instance.onConnectSuccess();
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
    }

    /// <summary>
    /// Localization refresh also hides the dialog, so a language change while it is open closes it.
    /// </summary>
    public void UpdateLocalization() {
        tf_title.text = Localization.t("facebook_title");
        tf_hint.text = Localization.t("facebook_hint");
        tf_buttonConnect.text = Localization.t("facebook_button_logout");
        DialogManager.HideDialog(this);
    }
    
    void Update() {
    }

    public void InitInfo() {
        DialogManager.ShowDialog(this);
    }
    
    /// <summary>
    /// Clearing _instance makes the Instance getter go through Dialog.SetInstance again after
    /// destruction.
    /// </summary>
    public override void DestroyDialog() {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        buttonConnect.onClick.RemoveListener(Logout);
        _instance = null;
        base.DestroyDialog();
    }
}
