/*
 * Asks the player during a level whether to keep playing or quit. Play On closes the dialog
 * through the base close handler. Exit gives up the level, blocks further play and input, and
 * marks the end game as started.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelExit : Dialog {
	private static LevelExit _instance;
	public Image popupBG;
	public RectTransform rect;
	public Text tf_title, tf_playOn, tf_exit;
	public Button buttonPlay, buttonExit;
	
	public static LevelExit Instance{
		get{
			if (_instance == null) {
				SetInstance(out _instance);
			}
			return _instance;
		}
	}
	public override void Awake(){
		_instance = this;
		popupBG = gameObject.transform.FindChild("Main/popupBG").gameObject.GetComponent<Image>();

		buttonClose = transform.Find("Main/buttonClose").GetComponent<Button>();

		buttonExit.onClick.AddListener (OnEndGameHandler);
		// Play On reuses the base close handler, so it behaves like the close button.
		buttonPlay.onClick.AddListener (OnBtnCloseClick);

		base.Awake ();

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
	}

	public void UpdateLocalization(){
		tf_title.text = Localization.t ("level_failed_ingame_descr");
		tf_playOn.text = Localization.t ("level_failed_ingame_btnPlay");
		tf_exit.text = Localization.t ("level_failed_ingame_btnQuit");
	}

	/// <summary>
	/// Opens only while play and the pointer are both allowed, so it stays closed once the level is
	/// ending.
	/// </summary>
	internal void InitInfo(){
		if ((!LevelManager.Instance.allowPlay) ||
		    (!PointerController.Instance.allowShow)) {
			return;
		}
		
		DialogManager.ShowDialog(this);
	}

	void OnEndGameHandler ()
	{
		SoundCollection.PlaySound (SoundEffects.CLICK_BTN);
		// Gives up with reason None, so LevelEndAnimation shows no reason text and a shorter
		// delay. The flags set after it stop further play and pointer display.
		TaskManager.OnGiveUp (LevelFailedType.None);
		LevelManager.Instance.allowPlay = false;
		PointerController.Instance.allowShow = false;
		Globals.endGameInitialized = true;
		DialogManager.HideDialog (this);
	}

	public override void Show ()
	{
		base.Show ();
	}
	public override void DestroyDialog()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
		_instance = null;
		base.DestroyDialog();
	}
}
