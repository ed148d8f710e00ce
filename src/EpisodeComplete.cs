/*
 * Shows the episode-finished popup the first time an episode's last level is completed. It awards
 * that episode's coins, records the unlock time, saves, and adds itself to LevelCompleted's list
 * of dialogs to close. On hide, if it is still in that list, it removes itself and moves on to
 * UnlockMoreLevelsAskFriends and tutorial 5001.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EpisodeComplete : Dialog
{
	private static EpisodeComplete _instance;
	public static EpisodeComplete Instance { get { if (_instance == null) SetInstance(out _instance); return _instance; } }

	public Image popupBG;
	public Text textFieldTitle;
	public Text textFieldHint;
	public Button btn_Continue;
    public Text tf_btn_cont;

	public override void Awake()
	{
		_instance = this;
		buttonClose = gameObject.transform.FindChild("Main/buttonClose").gameObject.GetComponent<Button>();
		base.Awake();
		GameEvents.OnLocanizationChanged += UpdateLocalization;
		btn_Continue.onClick.AddListener(OnBtnCloseClick);
		UpdateLocalization();
	}

	public void UpdateLocalization()
	{
		textFieldTitle.text = Localization.t("popup_episode_finished_title");
        tf_btn_cont.text = Localization.t("button_continue");
	}

	public void InitInfo()
	{
		if (Map.Instance.episodeEndLevels.Contains(Level.Instance.current.id) && Level.Instance.current.firstTime)
		{
			Map.Instance.UpdateEpisodes();
			// The position in episodeEndLevels is the episode index; the keys are 1-based, so
			// index 0 gives location_1 and episode_1, and episodesInfo is read at the same index.
			int index = Map.Instance.episodeEndLevels.FindIndex(x => x == Level.Instance.current.id);
			textFieldHint.text = Localization.t("location_" + (index + 1));
			GPAchievement.Instance.ShowAchievement("episode_" + (index + 1));
			Main.user.coins += Map.Instance.episodesInfo[index].GetCoins;
			Main.user.UnlockLocationTime = Main.GetUnixTime();
            LocalStorage.Save(false);
			DialogManager.ShowDialog(this);
			LevelCompleted.Instance.dialogsToClose.Add(this);
		}
	}

	public override void OnHide()
	{
		if (LevelCompleted.Instance.dialogsToClose.Contains(this))
		{
			LevelCompleted.Instance.dialogsToClose.Remove(this);
			UnlockMoreLevelsAskFriends.Instance.InitInfo();
            Tutorial.Instance.ShowTutorial(5001);
		}
	}

	public override void DestroyDialog()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
		// Clears the static instance so the next access builds a new one.
		_instance = null;
		base.DestroyDialog();
	}
}
