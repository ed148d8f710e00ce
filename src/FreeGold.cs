/*
 * Free-coins reward dialog. InitInfo credits GOLD_GIFT_COUNT coins to the user; it does not show
 * the dialog. The Continue button hides it. On hide, the dialog removes itself from
 * LevelCompleted's list of dialogs to close, and DestroyDialog unhooks localization and clears the
 * singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeGold : Dialog {
    public const int GOLD_GIFT_COUNT = 30;
    static FreeGold _instance;
    
    public Image popupBG;
	public Text tf_count;
	public Text textFieldTitle;
    public Image cat;
	public Button btnContinue;
	
	public static FreeGold Instance {
		get {
			if (_instance == null) Dialog.SetInstance<FreeGold> (out _instance);
			return _instance;
		}
	}
	
	public override void Awake() {
		FreeGold._instance = this;

        buttonClose = gameObject.transform.FindChild("buttonClose").gameObject.GetComponent<Button>();
        btnContinue.onClick.AddListener(btnContinueClick);
        base.Awake();
        
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
    }
	
	public void UpdateLocalization() {
		this.textFieldTitle.text = Localization.t("popup_free_coins_title");
		// The Continue label is looked up by child name "textFeidlContinue" on each refresh, so
		// renaming that child breaks it.
		this.btnContinue.transform.Find("textFeidlContinue").GetComponent<Text>().text = Localization.t("button_continue");
	}
	
	public void InitInfo() {
		// Each call adds 30 coins, so calling it twice grants the gift twice.
		Main.user.coins += GOLD_GIFT_COUNT;
	}
	
	public override void OnHide() {
		if (LevelCompleted.Instance.dialogsToClose.Contains (this)) LevelCompleted.Instance.dialogsToClose.Remove (this);
		base.OnHide ();
	}
	
	public override void DestroyDialog() {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        _instance = null;
		base.DestroyDialog ();
	}
	
	private void btnContinueClick() {
		DialogManager.HideDialog (this);
	}

}
