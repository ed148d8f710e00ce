/*
 * Popup shown when the player beats a friend's score. InitInfo fills in both players' avatars,
 * names and scores, grants 110 coins, and shows the dialog. The Continue button uses the base
 * dialog's close handler. Texts are set from Localization on creation and on language change, and
 * DestroyDialog unhooks that event and clears the singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendBeaten : Dialog
{
	static FriendBeaten _instance;
    
    public Image popupBG;
    public RectTransform rect;
    public Text tf_title;
    public Text tf_playOn;
    public Text tf_descrp;

    public Image me_ico;
    public Text me_name;
    public Text me_score;

    public Image friend_ico;
    public Text friend_name;
    public Text friend_score;

    public Button buttonContinue;


    public static FriendBeaten Instance {
		get {
			if (_instance == null) Dialog.SetInstance<FriendBeaten> (out _instance);
			return _instance;
		}
	}

	public override void Awake() {
		FriendBeaten._instance = this;

        // popupBG and buttonClose are looked up under the "Main" child, overwriting any inspector
        // value for popupBG.
        popupBG = gameObject.transform.FindChild("Main/popupBG").gameObject.GetComponent<Image>();
        buttonClose = transform.Find("Main/buttonClose").GetComponent<Button>();
        buttonContinue.onClick.AddListener(OnBtnCloseClick);
        base.Awake();
        
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
    }
	
	public void UpdateLocalization() {
        this.tf_title.text = Localization.t("general_FriendBeatenWindow_Friend_beaten");
        this.tf_playOn.text = Localization.t("button_continue");
    }

    /// <summary>
    /// The friend's avatar and description are set only when the friend is found among Facebook
    /// entities. Otherwise the name is blank and the description keeps its previous text. The
    /// 110-coin reward is added on every call.
    /// </summary>
    internal void InitInfo(long meScore, long friendScore, ServerEntity friend)
    {
        FacebookEntity f = FacebookInterface.Instance.GetEntityById(friend.sid);
        if (f != null) {
            FacebookInterface.Instance.LoadImage(friend.sid, friend_ico);
            tf_descrp.text = Localization.t("general_FriendBeatenWindow_tfLetFriendKnow1");
        }
        FacebookInterface.Instance.LoadImage(FacebookInterface.Instance.myself, me_ico);

        me_name.text = FacebookInterface.Instance.myself.LastName;
        me_score.text = meScore.ToString();

        friend_name.text = f != null ? f.LastName : string.Empty;
        friend_score.text = friendScore.ToString();

        Main.user.coins += 110;
        DialogManager.ShowDialog(this);
    }

    void OnEndGameHandler()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        DialogManager.HideDialog(this);
    }

    public override void Show()
    {
        base.Show();
    }

	public override void DestroyDialog() {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        _instance = null;
		base.DestroyDialog ();
	}
}
