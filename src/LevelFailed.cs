/*
 * Runs the popup shown after a level is lost. InitInfo fills its texts from the current level and
 * user data, attaches the HighScores panel under the "Move" child, and sizes and places both for
 * the screen. It also chooses between a lone centered retry button and a smaller retry button
 * beside a skip button, and takes one life. Retry closes the popup and reopens the level start for
 * the same level. Skip spends rubies and hands over to LevelCompleted as if the level had been
 * passed. Localized texts refresh on the localization event until DestroyDialog unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LevelFailed : Dialog {
		
	/// <summary>
	/// Singleton backing field; Initialize sets it to this object and DestroyDialog clears it, so
	/// the next Instance access creates it again.
	/// </summary>
	private static LevelFailed _instance;
	public Image popupBG;
	public Button buttonRetryIdle;
	public Button buttonSkip;
    public Text textFieldRetry;
    public Text tf_Skip;
    public Text tf_skip_cost;
	public Text tfLevel;
	public Text tfYourScore;
	public Text tfBestScore;
	public Text tfTitle;
	public Text tfDescription;
    /// <summary>
    /// Three localized description strings that DescrButton cycles through; currentDes is the shown
    /// index, 0 to 2.
    /// </summary>
    private string[] descriptions;
    private int currentDes=0;

    /// <summary>
    /// Retry button layouts: the big centered size is used when skip is hidden, and the small
    /// right-shifted size when skip is shown.
    /// </summary>
    private Vector2 sizeBigBtn = new Vector2(312, 84), sizeSmallBtn = new Vector2(190, 70);
    private Vector2 centerPos = new Vector2(270, -570), rightPos = new Vector2(167, -570);
	
	public static LevelFailed Instance {
		get {
			if(_instance == null) {		
                SetInstance<LevelFailed>(out _instance);
			}			
			return _instance;
		}
	}	

	/// <summary>
	/// The close button is found by its child path, so it must exist under "Main". Start runs
	/// before base.Initialize so the scale and position are computed first.
	/// </summary>
	public override void Initialize () {
		_instance = this;
		destroyable = false;
		buttonClose = gameObject.transform.FindChild("Main/buttonClose").GetComponent<Button>();
        buttonRetryIdle.onClick.AddListener(OnTryAgain);
		buttonClose.onClick.AddListener(ReturnToMap);
		buttonClose.onClick.AddListener(HideHighScores);	
		
		buttonSkip.onClick.AddListener(OnButtonSkipClick);
		buttonSkip.gameObject.SetActive(false);
		
		Start();
		base.Initialize();

        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
	}

    public void UpdateLocalization() {
        tfTitle.text = Localization.t("popup_failed_title");
        textFieldRetry.text = Localization.t("retry");
        tf_Skip.text = Localization.t("button_tutorial_skip");
        // Rebuilding the array also resets the shown description to the first one, so a language
        // change always restarts the cycle.
        descriptions = new string[3];
        for(int i=1;i<4;i++)
        descriptions[i-1] = Localization.t("popup_failed_dec_" + i);
        tfDescription.text = descriptions[0];
        currentDes = 0;
    }

	
	protected override void Start () {
		base.Start();		
		setScale();
		setCenterPos();		
	}

    /// <summary>
    /// Wraps around for steps of one: index 2 plus 1 gives 3, which becomes 0, and index 0 minus 1
    /// gives -1, which becomes 2.
    /// </summary>
    public void DescrButton(int delta) {
        currentDes=currentDes+delta;
        if (currentDes == -1) currentDes = 2;
        else if (currentDes == 3) currentDes = 0;
        tfDescription.text = descriptions[currentDes];
    }
	
	protected override void setScale () {
		Transform bg = gameObject.transform.FindChild("Main/popupBG");
		Image _popupBG = bg.gameObject.GetComponent<Image>();		
		
		int w, h;
        // In landscape the HighScores panel sits beside the popup, so its width is added. For
        // example, popup 600x800, panel 300, screen 1920x1080: w=900, scaleX≈2.13, scaleY=1.35,
        // and the scale is min(1.92, 1.215)=1.215.
        if (Screen.width > Screen.height)
        {
			w = (int)popupBG.rectTransform.sizeDelta.x + HighScores.Instance.width;
			h = (int)popupBG.rectTransform.sizeDelta.y;			
		} else {
			w = (int)_popupBG.rectTransform.sizeDelta.x;
			h = (int)_popupBG.rectTransform.sizeDelta.y;			
		}		
		
		float scaleX = (float)Screen.width / (float)w;
		float scaleY = (float)Screen.height / (float)h;				
		float scale = Mathf.Min(scaleX * 0.9f, scaleY * 0.9f);		
		
		RectTransform _r = gameObject.GetComponent<RectTransform>();
		_r.localScale = new Vector3(scale, scale, 1f);
	}
	
	
	protected override void setCenterPos () {
		RectTransform _r = gameObject.GetComponent<RectTransform>();
		// Resets the position first so the computed coordinates are not added to an old offset.
		_r.position = new Vector3(0f, 0f, 0f);
		float scaleX=_r.localScale.x;
		float scaleY=_r.localScale.y;
		
		Transform bg = gameObject.transform.FindChild("Main/popupBG");
		Image _popupBG = bg.gameObject.GetComponent<Image>();
		
		int x, y;
		bool high=Screen.width>Screen.height;
		if(high)
		{
			// Landscape shifts x right by half the scaled HighScores width, so popup and panel are
			// centered together. Portrait centers the popup alone.
			x =(int)( Screen.width/2  - _popupBG.rectTransform.sizeDelta.x/2f * scaleX + HighScores.Instance.width/2*scaleX );
			y =(int)( Screen.height/2  + _popupBG.rectTransform.sizeDelta.y/2f * scaleY );
		}
		else
		{
			x = (int)( Screen.width/2  - _popupBG.rectTransform.sizeDelta.x/2f*scaleX);
			y = (int) ( Screen.height/2  + _popupBG.rectTransform.sizeDelta.y*scaleY/2f);
		}
		// HighScores is only laid out while this dialog is active.
		if(gameObject.activeSelf)
        HighScores.Instance.Display(high);
		_r.position = new Vector3(x, y, 0f);
	}

 private void OnButtonSkipClick() {
		SoundCollection.PlaySound (SoundEffects.CLICK_BTN);
		// The cost depends on the level id. A logged-in user's balance is changed on the server by
		// the negative cost, and the callback takes the new ruby count from "coins". Otherwise the
		// cost is subtracted locally. CompliteSkip runs at once without waiting for the server.
		if (Main.user.ruby >= GameConfig.GetCostSkip(Level.Instance.current.id)) {
			if (Main.user.lastLoginId != string.Empty) {
				ServerAPI.SaveBalance (score1 => Main.user.ruby = (int)score1 ["coins"].n, -GameConfig.GetCostSkip (Level.Instance.current.id));
			} else {
				Main.user.ruby -= GameConfig.GetCostSkip (Level.Instance.current.id);
			}
			CompliteSkip ();
		} else {
			// Not enough rubies opens the bank on its ruby page instead of skipping.
			Bank.Instance.InitInfo (TypeBank.Rubys, EventAnalysis.WIN_GUARANTEE_BUTTON);
		}
	}

	private void CompliteSkip(){
		HighScores.Instance.HideThis();
		DialogManager.HideDialog(this);			
		// The score is set to the first star threshold, the least passing score, before
		// LevelCompleted reads it.
		Scores.current = (int)Level.Instance.current.scoresStars [0];
		Level.Instance.Score = (int)Level.Instance.current.scoresStars [0];
		EventAnalysis.flurryController.Events (EventAnalysis._Skip_Level, new string[]{"level", Level.Instance.current.id.ToString()});
		LevelCompleted.Instance.InitInfo();
	}
	
	private void HideHighScores () {
		HighScores.Instance.HideThis();
	}
	
	/// <summary>
	/// Does nothing while hidden. The HighScores panel is placed from the popup's position and 90%
	/// of its size.
	/// </summary>
	public override void OnScreenSizeChanged() {		
		if(gameObject.activeSelf) {			
			setScale();
			setCenterPos();				
			HighScores.Instance.UpdatePosition((Vector2)popupBG.transform.position, new Vector2(popupBG.rectTransform.sizeDelta.x, popupBG.rectTransform.sizeDelta.y) * 0.9f, Vector2.zero);			
		}
	}
	
	internal void InitInfo () {
		Map.Instance.fromLevelCompleted = false;
		Map.Instance.showNewLevel = false;

		SoundCollection.PlayMusic (SoundEffects.MENU_MUSIC);
		SoundControl.playSound (SoundEffects.LEVEL_FAILED);

		// Activated before HighScores.InitInfo and OnScreenSizeChanged, because the layout and
		// Display calls are skipped while inactive.
		gameObject.SetActive(true);		
		HighScores.Instance.InitInfo(this, (Vector2)popupBG.transform.position, new Vector2(popupBG.rectTransform.sizeDelta.x, popupBG.rectTransform.sizeDelta.y) * 0.9f, Vector2.zero);

		HighScores.Instance.transform.SetParent(gameObject.transform.FindChild("Move"));	
		// As first sibling under "Move", the panel draws behind the other children there.
		HighScores.Instance.transform.SetAsFirstSibling();

		OnScreenSizeChanged();			
		DialogManager.ShowDialog(this);
		tfLevel.text = !Level.Instance.current.bonus ? Localization.t("level_number_title", Level.Instance.current.id) :
			Localization.t("dailyBonus_title");
		tfYourScore.text = Localization.t("your_score", Level.Instance.Score);

		tf_skip_cost.text = GameConfig.GetCostSkip (Level.Instance.current.id).ToString ();

		// levelsHistory is indexed by id-1, so level 5 shows a best score only when Count is at
		// least 5.
		if (Main.user.levelsHistory.Count > Level.Instance.current.id - 1) {
			tfBestScore.enabled = true;
            tfBestScore.text = Localization.t("best_score", Main.user.levelsHistory[Level.Instance.current.id - 1]);
		} else {
			tfBestScore.enabled = false;
		}
		// Reported once per level for levels 1 to 3; the PlayerPrefs flag blocks repeats, even
		// across sessions.
		if (Level.Instance.current.id < 4 && !PlayerPrefs.HasKey ("LoseLevel_" + Level.Instance.current.id)) {
			EventAnalysis.flurryController.Events (EventAnalysis._Unic_Lose_Level ,new string[]{"level", Level.Instance.current.id.ToString (),
				"count_tap", Globals.CountTaps.ToString(),
				"count_shots", Globals.CountShots.ToString(),
				"first", Globals.unic_start.ToString(),
				"ident", MeltaviaTrackingController.GetId(),
				"versionOS", MeltaviaTrackingController.GetVersion()});
			PlayerPrefs.SetInt ("LoseLevel_" + Level.Instance.current.id, 1);
		}
		// Skip is offered only for levels whose skip value is below 1 and that are not yet in the
		// history, that is, not completed.
		if (Level.Instance.current.skip < 1 && Main.user.levelsHistory.Count < Level.Instance.current.id) {
			RectTransform rt = buttonRetryIdle.GetComponent<RectTransform> ();
			rt.anchoredPosition = rightPos;
			rt.sizeDelta = sizeSmallBtn;
			buttonSkip.gameObject.SetActive (true);
		} else {
			RectTransform rt = buttonRetryIdle.GetComponent<RectTransform> ();
			rt.anchoredPosition = centerPos;
			rt.sizeDelta = sizeBigBtn;
			buttonSkip.gameObject.SetActive (false);
		}
		// Every call to InitInfo ends the session and takes one life.
		Main.user.hasActiveSession=false;	
        Main.user.lives--;
		Map.Instance.UpdateLevelChips();
        Tutorial.Instance.ShowTutorial(10002);
		EventAnalysis.LevelFailed(Level.Instance.current.id);
	}
	
	/// <summary>
	/// Only plays the click; the close button's second listener hides the high scores.
	/// </summary>
	public void ReturnToMap () {
		SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
	}
	
	public void OnTryAgain() {
		SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
		HighScores.Instance.HideThis();
		// The popup and panel are hidden before LevelStart opens for the same level id.
		DialogManager.HideDialog(this);
        LevelStart.Instance.InitInfo(Level.Instance.current.id);
        StatusBar.Instance.ShowMap();
    }

    /// <summary>
    /// Unsubscribes from localization, destroys the HighScores panel and clears the singleton.
    /// </summary>
    public override void DestroyDialog() {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        HighScores.Instance.DestroyDialog();
        _instance = null;
        base.DestroyDialog();
    }	
	
}
