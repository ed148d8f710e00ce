using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup shown when the player passes a friend. InitInfo loads both avatars, writes a description
/// naming the friend, adds 110 coins, and shows the dialog. The Continue button uses the base close
/// handler. Localization is applied on creation and on each language change until DestroyDialog
/// unsubscribes and clears the singleton.
/// </summary>
public class FriendOutdone : Dialog
{
	static FriendOutdone _instance;
	
    public Image popupBG;
    public RectTransform rect;
    public Text tf_title;
    public Text tf_playOn;
    public Text tf_descrp;
    
    public Image me_ico;
    public Image friend_ico;

    public Button buttonContinue;


    public static FriendOutdone Instance {
		get {
			if (_instance == null) Dialog.SetInstance<FriendOutdone> (out _instance);
			return _instance;
		}
	}

	public override void Awake() {
		FriendOutdone._instance = this;
            
        popupBG = gameObject.transform.FindChild("Main/popupBG").gameObject.GetComponent<Image>();
        buttonClose = transform.Find("Main/buttonClose").GetComponent<Button>();
        buttonContinue.onClick.AddListener(OnBtnCloseClick);

        base.Awake();
        
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
    }
	
	public void UpdateLocalization() {
        this.tf_title.text = Localization.t("general_FriendPassedWindow_tfFriends");
        this.tf_playOn.text = Localization.t("button_continue");

    }

    /// <summary>
    /// When the friend's Facebook entity is missing, the avatar and description are left as they
    /// were. Only the player's avatar, the coin reward and the show are unconditional.
    /// </summary>
    internal void InitInfo(ServerEntity friend)
    {
        FacebookEntity f = FacebookInterface.Instance.GetEntityById(friend.sid);
        if (f != null) {
            FacebookInterface.Instance.LoadImage(friend.sid, friend_ico);
            // The friend's last name is passed as the format argument of the localized "you
            // passed" message.
            tf_descrp.text = Localization.t("general_FriendPassedWindow_tfYouPassed", new object[] { f.LastName });
        }
            

        FacebookInterface.Instance.LoadImage(FacebookInterface.Instance.myself, me_ico);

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
