/*
 * Shows a popup that explains the current level's goal. InitInfo picks the icon and the localized
 * intro and description texts from the level's taskId, hides the high scores and shows the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelDescription : Dialog
{

	private static LevelDescription _instance;
	public Image popupBG;

	public Text tfTitle, tfIntro, tfDescription;

	public Image 
		typeBrakeGlasses,
	typeReachScoreTime,
	typeReachScore,
	typeCollectItems;

	public Image[] 
		levelTypeIcons;

	
	#region init
	
	public static LevelDescription Instance
	{
		get
		{
			if(_instance == null) 
			{
				SetInstance(out _instance);
			}
			return _instance;
		}
	}
	
	public override void Awake()
	{
		_instance = this;

		// The whole background image serves as the close button.
		buttonClose = gameObject.transform.FindChild("popupBG").gameObject.GetComponent<Button>();

		// The array order maps taskId 1 to 4 onto icons: reach score, break glasses, collect
		// items, and reach score with time.
		levelTypeIcons = new Image[] {typeReachScore, typeBrakeGlasses, typeCollectItems, typeReachScoreTime};

		base.Awake();

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
	}
	void Update(){
    }
	#endregion

	public void InitInfo()
	{
		SoundCollection.PlaySound (SoundEffects.CLICK_BTN);

		for (int i=0; i<levelTypeIcons.Length; i++) {
			levelTypeIcons[i].gameObject.SetActive(false);
		}

		 // Keys are built by appending taskId, so taskId 2 reads "level_description_intro2". The
		 // description also receives the first star threshold and Level.time.
		 tfIntro.text = Localization.t("level_description_intro"+Level.Instance.current.taskId);
		tfDescription.text = Localization.t("level_description"+Level.Instance.current.taskId, Level.Instance.current.scoresStars[0], Level.time);
		levelTypeIcons [Level.Instance.current.taskId-1].gameObject.SetActive(true);
		HighScores.Instance.HideThis();
		DialogManager.ShowDialog(this);
	}

	public void UpdateLocalization(){
		tfTitle.text = Localization.t("level_description_title");
	}

	public override void DestroyDialog()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
		_instance = null;
		base.DestroyDialog();
	}
}
