/*
 * Quit-confirmation dialog: Yes calls Application.Quit and No hides the dialog by its name. Its
 * four texts are filled from Localization when the dialog is created and again whenever the
 * language-change event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitGamePopup : Dialog {
    private static ExitGamePopup _instance;

    public Text titleText, btnYesText, btnNoText, message;
	public Button btnYes, btnNo;
	
	public static ExitGamePopup Instance {
		get {
			// Awake normally assigns the instance; SetInstance is the fallback when Instance is
			// read before that.
			if (_instance == null) Dialog.SetInstance<ExitGamePopup> (out _instance);
			return _instance;
		}
	}
	
	public override void Awake() {
		ExitGamePopup._instance = this;
        buttonClose = transform.FindChild("buttonClose").GetComponent<Button>();
		btnYes.onClick.AddListener (ExitGame);
		btnNo.onClick.AddListener (FailExit);
		base.Awake();
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
	}
	
	public void UpdateLocalization() {
        titleText.text = Localization.t("Exit_Game");
        btnYesText.text = Localization.t("Btn_Yes");
		btnNoText.text = Localization.t("Btn_No");
		message.text = Localization.t("Exit_Message");
	}

	public void ExitGame() {
        Application.Quit();
	}
	
	public void FailExit() {
		DialogManager.HideDialog (dialogName);
	}
}
