/*
 * Runs the level-complete popup: it records the finished level's result, pays out coins, keeps the
 * best-score history, reports analytics and server sync, and animates the earned stars beside a
 * high-score panel that fits the screen orientation. InitInfo is the entry point and must run
 * after Level.Instance holds the finished level and score. It fills the texts, parents both
 * high-score panels into this dialog, and lays everything out through OnScreenSizeChanged before
 * DialogManager shows it. setScale has to run before setCenterPos, because the position math reads
 * the localScale that setScale writes. Closing by Next or by the close button sets fromNextButton,
 * shows the map and hides the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class LevelCompleted : Dialog
{

	#region fields

	public Image popupBG;

	/// <summary>
	/// InitInfo adds this dialog on every call, and nothing in this file removes entries, so
	/// repeated completions add it again.
	/// </summary>
	public List<Dialog> dialogsToClose = new List<Dialog>();

	public Button buttonNextIdle;
	public Text textFieldNext;

	public Text tfLevel, tfYourScore, tfBestScore, tfCoins;

	public GameObject
		star1, star2, star3;

	/// <summary>
	/// Built in Awake from star1, star2 and star3 in that order, so index i is star i+1; SetStars
	/// relies on this order.
	/// </summary>
	private GameObject[] stars;

	/// <summary>
	/// OnButtonNextClick sets this to true for regular levels and false for daily-bonus levels
	/// (episodeId -1), and InitInfo resets it to false. It is static so other code can still read
	/// it after this dialog hides.
	/// </summary>
	internal static bool fromNextButton = false;
	#endregion

	private static LevelCompleted _instance = null;
	public static LevelCompleted Instance{
		get{
			if (_instance==null){
				SetInstance(out _instance);
			}
			return _instance;
		}
	}

	#region init

	/// <summary>
	/// Both close-button listeners are added here, so the close button hides the high scores and
	/// then acts exactly like Next.
	/// </summary>
	public override void Awake(){
		_instance = this;

		buttonClose = gameObject.transform.FindChild("Main/buttonClose").GetComponent<Button>();

		stars = new GameObject[] {star1, star2, star3};

		buttonNextIdle.onClick.AddListener( OnButtonNextClick);

		base.Awake();

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();

		buttonClose.onClick.AddListener(HideHighScores);
		buttonClose.onClick.AddListener(OnButtonNextClick);
	}

	protected override void Start(){
		base.Start();
		setScale();
		setCenterPos();
	}

	/// <summary>
	/// Picks a uniform scale that fits the popup into 90% of the screen on its tighter axis. In
	/// landscape the width also includes the side HighScores panel; in portrait the height adds
	/// half of the vertical panel's background. Example: a 1920x1080 screen, a 800x600 popup and a
	/// panel width of 400 give scaleX 1920/1200 = 1.6 and scaleY 1080/600 = 1.8, so the scale is
	/// min(1.44, 1.62) = 1.44.
	/// </summary>
	protected override void setScale()
	{
		Transform bg = gameObject.transform.FindChild("Main/popupBG");
		Image bgI = bg.gameObject.GetComponent<Image>();

		int poupWidth, popupHeight;
		if(Screen.width > Screen.height) {
			poupWidth = (int)popupBG.rectTransform.sizeDelta.x + HighScores.Instance.width;
			popupHeight = (int)popupBG.rectTransform.sizeDelta.y;
		} else {
			poupWidth = (int)bgI.rectTransform.sizeDelta.x;
			popupHeight = (int)bgI.rectTransform.sizeDelta.y + (int)HighScoresVertical.Instance.popupBG.rectTransform.sizeDelta.y / 2;
		}
		float scaleX = (float)Screen.width/(poupWidth);
		float scaleY = (float)Screen.height/(popupHeight);
		float scale = Mathf.Min(scaleX*0.9f, scaleY*0.9f);
		RectTransform rect = this.gameObject.GetComponent<RectTransform>();	
		rect.localScale = new Vector3(scale,scale,1);
	}

	/// <summary>
	/// Reads the localScale from setScale to place the popup. In landscape it sits left of centre
	/// to leave room for the side panel; in portrait it is centred horizontally and shifted down by
	/// a quarter of the vertical panel's scaled height.
	/// </summary>
	protected override void setCenterPos(){
		RectTransform rect = this.gameObject.GetComponent<RectTransform>();	
		rect.position = new Vector3 (0, 0, 0);
		
		float scaleX = rect.localScale.x;
		float scaleY = rect.localScale.y;
		
		Transform bg = gameObject.transform.FindChild("Main/popupBG");
		Image bgI = bg.gameObject.GetComponent<Image>();

		int posX, posY;
		bool isHorizontal = Screen.width > Screen.height;

		if (isHorizontal) {
			posX = (int)(Screen.width / 1.7f - popupBG.rectTransform.sizeDelta.x / 4 * scaleX - HighScores.Instance.width / 4 * scaleX);
			posY = (int)(Screen.height / 2 + bgI.rectTransform.sizeDelta.y / 2 * scaleY); 
		} else {
			posX = (int)(Screen.width / 2 - bgI.rectTransform.sizeDelta.x / 2 * scaleX);
			posY = (int)(Screen.height / 2 + bgI.rectTransform.sizeDelta.y *scaleY / 2 - HighScoresVertical.Instance.popupBG.rectTransform.sizeDelta.y * scaleY / 4);
		}
		
		// Only one high-score panel is displayed: HighScores in landscape and HighScoresVertical
		// in portrait, and only while this dialog is active.
		if (this.gameObject.activeSelf) {
			HighScores.Instance.Display(isHorizontal);
			HighScoresVertical.Instance.Display(!isHorizontal);
		}
		rect.position = new Vector3 (posX, posY, 0);
	}

	/// <summary>
	/// Does not hide the dialog itself; OnButtonNextClick, registered after it on the same button,
	/// does that.
	/// </summary>
	private void HideHighScores()
	{
		SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
		HighScores.Instance.HideThis();
		
	}
	
	
	#endregion
	public void UpdateLocalization(){
		textFieldNext.text = Localization.t("button_next");
	}

	/// <summary>
	/// Unlike OnButtonNextClick, this neither shows the map nor changes fromNextButton.
	/// </summary>
	internal override void OnBtnCloseClick(){
		SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
		HighScores.Instance.HideThis();
		DialogManager.HideDialog(this);
	}

	

	internal void InitInfo(){
		Map.Instance.fromLevelCompleted=true;
		Map.Instance.showNewLevel=true;
		fromNextButton = false;
		SoundControl.playSound(SoundEffects.LEVEL_COMPLITE);
		SoundCollection.PlayMusic(SoundEffects.MENU_MUSIC);

		int starsCount = Level.Instance.GetStarsCount (Level.Instance.Score);
		SetStars (starsCount);
		// The history stores one best score per level at index id-1, so fewer entries than the id
		// means the level has no result yet. This check must come before the history is updated
		// below.
		Level.Instance.current.firstTime = Main.user.levelsHistory.Count < Level.Instance.current.id;
		dialogsToClose.Add(this);

		BoosterUnlocked.Instance.InitInfo(starsCount);
		EpisodeComplete.Instance.InitInfo();

		EventAnalysis.LevelComplite(Level.Instance.current.id);
		// The PlayerPrefs flag makes the unique-win event and AdsLevelUp fire only once per level
		// while the key exists. AdsLevelUp gets the history count plus one, read before this level
		// is added.
		if (!PlayerPrefs.HasKey("WinLevel_" + Level.Instance.current.id)) {
			EventAnalysis.flurryController.Events(EventAnalysis._Unic_Win_Level,
			                                      new string[] {"level", Level.Instance.current.id+"",
												  				"count_tap", Globals.CountTaps+"",
												  				"count_shots", Globals.CountShots+"",
												  				"first", Globals.unic_start+"",
				                                      			"ident", MeltaviaTrackingController.GetId(),
				                                      			"versionOS", MeltaviaTrackingController.GetVersion()});


			EventAnalysis.AdsLevelUp(Main.user.levelsHistory.Count+1);
			PlayerPrefs.SetInt("WinLevel_" + Level.Instance.current.id, 1);
		}


		int coins = Level.Instance.GetCoinsLevel (Level.Instance.Score);
		tfCoins.text = coins + "";
		Main.user.coins += coins;

		// Daily-bonus levels (episodeId -1) get extra bonus coins, tfCoins then shows only the
		// bonus amount, and the level history is left unchanged.
		if (Level.Instance.current.episodeId == -1) {
			//Daily Reward Claimed
			GameEvents.OnDailyBonusClaimed();
			tfLevel.text = Localization.t ("dailyBonus_title");
			int coinsD = Level.Instance.GetDialyBonusCoins (Level.Instance.Score);
			Main.user.coins += coinsD;
			tfCoins.text = coinsD + "";

		} else {
			tfLevel.text = Localization.t ("level_number_title", Level.Instance.current.id);
			// A new level is appended and a replayed level keeps the higher score. Example: with
			// the stored score 1200 at index 2, replaying level 3 with 1500 stores 1500, while
			// 1000 leaves 1200.
			if (Main.user.levelsHistory.Count < Level.Instance.current.id) {
				Main.user.levelsHistory.Add (Level.Instance.Score);
			} else {
				if(Main.user.levelsHistory[Level.Instance.current.id - 1] < Level.Instance.Score)	
					Main.user.levelsHistory [Level.Instance.current.id - 1] = Level.Instance.Score;
			}
			Map.Instance.SetFocus(Level.Instance.current.id);
		}
		OneSignalController.SendTag ("passed_level", Level.Instance.current.id + "");
		Main.user.hasActiveSession = false;

		gameObject.SetActive (true);


		// Both panels take popupBG's position and size. The vertical panel goes under this dialog
		// and the horizontal one under the "Move" child; SetAsFirstSibling makes each panel render
		// behind the popup's other children.
		HighScores.Instance.InitInfo(this,   popupBG.transform.position, 
		                             new Vector2(popupBG.rectTransform.sizeDelta.x, popupBG.rectTransform.sizeDelta.y),
		                             Vector2.zero);
		HighScoresVertical.Instance.InitInfo(this, popupBG.transform.position, popupBG.rectTransform.sizeDelta, Vector2.zero);

		HighScoresVertical.Instance.transform.SetParent(transform);
		HighScoresVertical.Instance.transform.SetAsFirstSibling ();

		HighScores.Instance.transform.SetParent (gameObject.transform.FindChild("Move"));
		HighScores.Instance.transform.SetAsFirstSibling ();
		
		OnScreenSizeChanged ();

		

		DialogManager.ShowDialog(this);
		Map.Instance.UpdateEpisodes();
		tfYourScore.text = Localization.t ("your_score", Level.Instance.Score);
		// The best score appears only once history holds an entry for this level, so after a daily
		// bonus it depends on what is already stored.
		if (Main.user.levelsHistory.Count > Level.Instance.current.id - 1) {
			tfBestScore.enabled = true;
			tfBestScore.text = Localization.t ("best_score",  Main.user.levelsHistory[Level.Instance.current.id - 1]);
		} else {
			tfBestScore.enabled = false;
		}

		if (BuggieChallange.Instance.CheckChallage(Main.user.levelsHistory.Count)) {
			BuggieChallange.Instance.StartChallage(Main.user.levelsHistory.Count);
		}

		//Save level progress to server if player is logged in some how
		if (FB.IsLoggedIn || Main.user.lastLoginId != string.Empty) {
			if (FacebookInterface.Instance.facebookController.IsConnectionToServerOk ()) {
				string levels = string.Join(",", Array.ConvertAll(Main.user.levelsHistory.ToArray(),lvl => lvl.ToString()));
				ServerAPI.SaveLevelProgress(OnLevelsSyncronized, 1, levels, null, string.Empty);
			} 
		} 

		// Persists the coin and history changes made above.
		LocalStorage.Save();

		GameEvents.LevelComplete (Level.Instance.current.id);
	}

	private void OnLevelsSyncronized (JSONObject obj)
	{

	}

	

	void OnButtonNextClick(){
		SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
		HighScores.Instance.HideThis();
		StatusBar.Instance.ShowMap();
		if (Level.Instance.current.episodeId == -1) {
			fromNextButton = false;
		} else {
			fromNextButton = true;
		}
		DialogManager.HideDialog(this);

	}


	public void ShowNextLevel(int levelId){
		LevelStart.Instance.InitInfo(levelId);
	}


	/// <summary>
	/// All three stars are hidden first, so with fewer stars the rest stay hidden. Each earned star
	/// is then shown with its Animator "play" trigger after a delay that grows with its index; the
	/// first has no delay. starID copies i so each closure keeps its own index. A count of 0 plays
	/// no star sound.
	/// </summary>
	public void SetStars (int numOfStars)
	{
		Array.ForEach (stars, (go) => {
			go.SetActive(false);
		});

		for (int i=0; i<numOfStars; i++) {
			int starID = i;
			stars[i].gameObject.SetActive(false);

			SimpleTimer.SetTimeout ( () => {
				stars[starID].gameObject.SetActive(true);
				stars[starID].GetComponent<Animator>().SetTrigger("play");
			},1*starID);
		}
		if (numOfStars == 3)
		{
			SoundControl.playSound(SoundEffects.STAR_3);
		}
		if (numOfStars == 2)
		{
			SoundControl.playSound(SoundEffects.STAR_2);
		}
		if (numOfStars == 1)
		{
			SoundControl.playSound(SoundEffects.STAR_1);
		}
	}
	
	/// <summary>
	/// The tutorial id is offset by 1000; for example, level 12 asks for tutorial 1012.
	/// </summary>
	public override void OnHide()
	{
		Tutorial.Instance.ShowTutorial(1000 + Level.Instance.current.id);
		base.OnHide ();
	}

	#region events
	/// <summary>
	/// Layout runs only while the dialog is active: scale first, then position, then both panels
	/// are moved to match popupBG.
	/// </summary>
	public override void OnScreenSizeChanged () {
		
		if (gameObject.activeSelf) {
			setScale ();
			setCenterPos ();
			HighScores.Instance.UpdatePosition ( popupBG.transform.position, 
			                                    new Vector2 (popupBG.rectTransform.sizeDelta.x,popupBG.rectTransform.sizeDelta.y), Vector2.zero);
			HighScoresVertical.Instance.UpdatePosition ( 
			                                    popupBG.transform.position, 
			                                    new Vector2 (popupBG.rectTransform.sizeDelta.x,popupBG.rectTransform.sizeDelta.y), Vector2.zero);
		}
	}
	#endregion

	/// <summary>
	/// Also destroys both high-score panels, which InitInfo parented under this dialog. Clearing
	/// _instance makes the next Instance access call SetInstance again.
	/// </summary>
	public override void DestroyDialog()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
		GameEvents.OnScreenSizeChanged -= OnScreenSizeChanged;
		HighScores.Instance.DestroyDialog();
		HighScoresVertical.Instance.DestroyDialog();
		_instance = null;
		base.DestroyDialog();
	}

}
