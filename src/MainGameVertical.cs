/*
 * Drives the portrait in-game HUD: the score and moves panel ("info"), the level icon and the
 * booster bar ("boosters"). Start finds every child element by path, then subscribes to GameEvents
 * so that score changes, game start, screen resizes and language changes reach SetScore,
 * OnGameInitializedHandler, OnScreenSizeChanged and UpdateLocalization. On game start the HUD
 * picks panels and icons for the task type, stores the star thresholds through SetStars and
 * rebuilds the booster icons. SetScore then lights stars and fills the progress bar from those
 * thresholds. Update refreshes the moves count and booster counts every frame. The shadowActive
 * flag, set by SetShadow, stops stars from lighting while a booster is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MainGameVertical : Dialog
{
		/// <summary>
		/// Backing field for the singleton; Start overwrites it with this component.
		/// </summary>
		static MainGameVertical _instance;
		public static MainGameVertical Instance
		{
            get
            {
                // When the field is still empty, SetInstance, inherited from Dialog, is asked to
                // fill it through the out parameter.
                if(_instance == null)
                    SetInstance<MainGameVertical>(out MainGameVertical._instance);

                return MainGameVertical._instance;
            }
		}
        
        public GameObject scoreStarPrefab;
        public GameObject boosterPrefab;

        
		public GameObject info;
            public GameObject stars;
            /// <summary>
            /// Filled in Start with ScoreStar_1 to ScoreStar_3, so index i matches threshold i in
            /// SetScore and SetStars.
            /// </summary>
            public List<GameObject> starsList = new List<GameObject>();
            public Image progress;
            public Text tfMovesNum;
            public Text tfScoreNum;
            public Text tfMoves;
            public Text tfScore;
            public Text tfLevelNumber;
            public GameObject scoresStarsObject;
            public Sprite[] items;
            public Image mainIco;
            public Image icoLevel;

            public SoundSettings menu;
        
		public GameObject boosters;
            public Image boostersHolder;
            public Image targetScore;
            public Image targetIngradients;

            
            
            public Text tfTarget;
            public Text tfIngridText;

        
        public List<GameObject> shadow;
        
        /// <summary>
        /// Star thresholds stored by SetStars; SetScore reads indices 0 to 2, so at least three
        /// entries are needed.
        /// </summary>
        private  long[] scoresLevels;
            
        public Image moves;
		public Image timer;
            public Image timerCircle;
            public Text tf_time;
            public Image boosterUseInfo;
            public Text tf_boosterUseInfo;

            private float boostersOrigY;
    
        public Button buttonOff;
        public BoosterMenu boosterMain;
        public RectTransform BoosterScale;

        /// <summary>
        /// The third star threshold, stored by SetStars; while it is zero, SetScore leaves the
        /// progress bar untouched.
        /// </summary>
        public long maxScores;

        /// <summary>
        /// Mirrors whether the shadow overlays are shown; while true, SetScore does not light newly
        /// reached stars.
        /// </summary>
        public bool shadowActive;

        public override void Awake()
        {
            base.Awake();
            
            // Start only runs on an active object, so activating here lets the lookups in Start
            // happen.
            gameObject.SetActive(true);
        }
    
    protected override void Start()
	{
		_instance = this;
	    animatedShow = false;
		// Lookups are by child path; a missing child makes FindChild return null and the following
		// .gameObject or GetComponent call throws.
		info = gameObject.transform.FindChild ("info").gameObject;
			stars = info.transform.FindChild ("stars").gameObject;
			starsList.Clear();
			// i runs 1 to 3 to match the child names, and the stars land at list indices 0 to 2.
			for (int i = 1; i < 4; i++) {
				GameObject star = stars.transform.FindChild ("ScoreStar_" + i).gameObject;
				starsList.Add(star);
			}
			progress = info.transform.FindChild ("progress").gameObject.GetComponent<Image> ();
			tfScoreNum = info.transform.FindChild ("scores/tfScoresNum").gameObject.GetComponent<Text>();
			tfScore = info.transform.FindChild ("scores/tfScores").gameObject.GetComponent<Text>();
			moves = info.transform.FindChild ("moves").gameObject.GetComponent<Image>();
			tfMovesNum = moves.transform.FindChild ("tfMovesNum").gameObject.GetComponent<Text>();
			tfMoves = moves.transform.FindChild ("tfMoves").gameObject.GetComponent<Text>();
		boosters = gameObject.transform.FindChild ("boosters").gameObject;
        tfLevelNumber = boosters.transform.FindChild("LevelIco/LevelNumer").GetComponent<Text>();
		icoLevel = boosters.transform.FindChild("LevelIco/ico").GetComponent<Image>();
        boostersHolder = boosters.transform.FindChild("boostersHolder").GetComponent<Image>();
        targetScore = info.transform.FindChild("targetScore").gameObject.GetComponent<Image>();
            tfTarget = targetScore.transform.FindChild("tfTarget").gameObject.GetComponent<Text>();
		    menu = boosters.transform.FindChild("menu").gameObject.GetComponent<SoundSettings>();
            menu.Awake();
            boosterUseInfo = boosters.transform.FindChild("boosterUseInfo").GetComponent<Image>();
            tf_boosterUseInfo = boosterUseInfo.transform.FindChild("tf_discription").GetComponent<Text>();
            targetIngradients = info.transform.FindChild("targetIngradients").gameObject.GetComponent<Image>();

        // One overlay per panel, shown and hidden together by SetShadow.
        shadow = new List<GameObject> { info.transform.FindChild("shadow").gameObject, boosters.transform.FindChild("shadow").gameObject };
		timer = info.transform.FindChild("time").GetComponent<Image>();
			tf_time = timer.transform.FindChild ("tfTimeNum").GetComponent<Text>();
        dialogName = GetType().Name;
        // These calls depend on info, boosters, shadow and boosterUseInfo, which are found above,
        // so they must stay after the lookups.
        setMenuScale();
		setPosition ();
        SetShadow(false);
        SetBoosterInfo(false);
        
        progress.fillAmount = 0;
        var rtBoosters = boosters.GetComponent<RectTransform>();

        boostersOrigY = rtBoosters.position.y;

        // These subscriptions are added every time Start runs and removed in OnDestroy.
        GameEvents.OnScoresChange += SetScore;
        GameEvents.OnGameInitialized += OnGameInitializedHandler;
        GameEvents.OnScreenSizeChanged += OnScreenSizeChanged;

        // Called once directly so scale, position and visibility apply before any resize event
        // arrives.
        OnScreenSizeChanged();

        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
    }

    void OnDestroy()
    {
        // Each handler that Start added is removed, so the static events stop calling into a
        // destroyed HUD.
        GameEvents.OnScoresChange -= SetScore;
        GameEvents.OnGameInitialized -= OnGameInitializedHandler;
        GameEvents.OnScreenSizeChanged -= OnScreenSizeChanged;
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
    }

    /// <summary>
    /// The text defaults to empty, so hiding the hint also clears the text it showed before.
    /// </summary>
    public void SetBoosterInfo(bool visible, string text = "")
    {
        boosterUseInfo.gameObject.SetActive(visible);
        tf_boosterUseInfo.text = text;
    }

    internal void SetActivatedBooster(Booster booster)
    {
        // Turning the shadow on also freezes star lighting in SetScore until UnsetActivatedBooster
        // turns it off.
        SetShadow(true);
    }

    internal void UnsetActivatedBooster(Booster booster)
    {
        SetShadow(false);
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public void UpdateLocalization()
    {
        tfMoves.text = Localization.t("info_game_moves");
        tfScore.text = Localization.t("info_game_score");
        tfTarget.text = Localization.t("goal");
        tfIngridText.text = Localization.t("goal");
    }

	/// <summary>
	/// The override has no body and does not call the base, so Dialog's own setScale does not run
	/// for this HUD.
	/// </summary>
	protected override void setScale() 
	{
	}

    /// <summary>
    /// Runs when the level starts. The task type decides which panels show and which sprite from
    /// items is used: 0 for REACH_SCORE, 1 for REACH_SCORE_TIME, 2 for COLLECT_ITEMS and 3 for
    /// BLOW_ALL_GLASSES. Any other type leaves the panels and icons as they were.
    /// </summary>
    void OnGameInitializedHandler()
    {
        FieldBackground.instance.SetEpisodeBG();
        
		boosterMain.gameObject.SetActive (false);
		SoundCollection.PlayMusic (SoundEffects.INGAME_MUSIC);
        switch (Level.Instance.current.taskType)
        {
            case TaskManager.Type.REACH_SCORE:
            {
					timer.gameObject.SetActive(false);
					moves.gameObject.SetActive(true);
					targetScore.gameObject.SetActive(false);
                mainIco.sprite = items[0];
                icoLevel.sprite = items[0];
					targetIngradients.gameObject.SetActive(false);


                    break;
            }
                
            case TaskManager.Type.REACH_SCORE_TIME:
            {
					moves.gameObject.SetActive(false);
					timer.gameObject.SetActive(true);
					targetScore.gameObject.SetActive(false);
                mainIco.sprite = items[1];
                icoLevel.sprite = items[1];
					targetIngradients.gameObject.SetActive(false);

                    break;
            }
            case TaskManager.Type.COLLECT_ITEMS:
            {
                mainIco.sprite = items[2];
                icoLevel.sprite = items[2];

					timer.gameObject.SetActive(false);
					moves.gameObject.SetActive(true);
					targetScore.gameObject.SetActive(false);
					targetIngradients.gameObject.SetActive(true);

					break;
            }
                
            case TaskManager.Type.BLOW_ALL_GLASSES:
            {
					timer.gameObject.SetActive(false);
					moves.gameObject.SetActive(true);
					targetScore.gameObject.SetActive(true);
                    mainIco.sprite = items[3];
                    icoLevel.sprite = items[3];

					targetIngradients.gameObject.SetActive(false);

					break;
            }
        }
        tfLevelNumber.text = Level.Instance.current.id.ToString ();
        // The third threshold is passed as the maximum, so the level needs at least three star
        // thresholds.
        SetStars(Level.Instance.current.scoresStars, Level.Instance.current.scoresStars[2]);
        
        // Booster availability depends on the task type, so the icons are rebuilt only after the
        // level is known.
        UpdateBoostersInfo();
    }

	private void setMenuScale() 
	{
		Transform bg = gameObject.transform.FindChild ("popupBG");
		Image imBG = bg.gameObject.GetComponent<Image>();
		int bgHeight = (int)imBG.rectTransform.sizeDelta.y;

	    var coef = (float)Screen.height / bgHeight;
		// Both panels scale evenly to fill the screen width: on a 1080-pixel-wide screen, a
		// 720-unit-wide panel gets a scale of 1.5.
		boosters.transform.localScale = new Vector3 (Screen.width / boosters.GetComponent<RectTransform> ().sizeDelta.x, Screen.width / boosters.GetComponent<RectTransform> ().sizeDelta.x, 1);
        info.transform.localScale = new Vector3(Screen.width / info.GetComponent<RectTransform>().sizeDelta.x, Screen.width / info.GetComponent<RectTransform>().sizeDelta.x, 1);
    }

    

    private void setPosition()
    {
        RectTransform rtCanvas = gameObject.GetComponent<RectTransform>();
        // Without the animation, both panels snap to anchor offset 0. With it, the coroutine runs
        // on LevelManager, so deactivating this HUD does not stop it.
        rtCanvas.position = new Vector3(0, 0, 0);

        int posY = 0;
        int posX = 0;

        if (!Globals.ShowAnimation)
        {
            gameObject.transform.position = new Vector3(posX, posY, 0);
            boosters.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0);
            info.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
        else
        {
            LevelManager.Instance.StartCoroutine(ShowAnimation());
        }
        
    }

    IEnumerator ShowAnimation()
    {
        // Both panels start 200 units away from their resting place and move at 200 units per
        // second, so each slide takes about one second. The boosters rise first, and only then
        // does the info panel drop.
        RectTransform boost = boosters.GetComponent<RectTransform>();
        boost.anchoredPosition = new Vector2(0, -200);
        RectTransform hor = info.GetComponent<RectTransform>();
        hor.anchoredPosition = new Vector2(0, 200);

        
        while (boost.anchoredPosition.y < 0)
        {
            boost.anchoredPosition += new Vector2(0, 200 * Time.deltaTime);
            yield return null;
        }
        // The last step overshoots 0, so the position is snapped back exactly.
        boost.anchoredPosition = new Vector3(0, 0);

        while (hor.anchoredPosition.y > 0)
        {
            hor.anchoredPosition += new Vector2(0, -200 * Time.deltaTime);
            yield return null;
        }
        hor.anchoredPosition = new Vector2(0, 0);

        
        // Clearing the flag makes later setPosition calls, such as those from resizes, snap the
        // panels instead of replaying the slide.
        Globals.ShowAnimation = false;
    }

	public void SetScore()
	{
		for (int i = 0; i < Level.Instance.current.scoresStars.Length; i++) {
			// A star lights once its threshold is reached; the activeSelf check keeps the "play"
			// animation from firing again on later score changes.
			if (Level.Instance.Score >= Level.Instance.current.scoresStars [i] && !starsList [i].transform.FindChild ("star").gameObject.activeSelf && !shadowActive) {
				starsList[i].transform.FindChild ("star").gameObject.SetActive (true);
				starsList[i].transform.FindChild ("star").gameObject.GetComponent<Animator> ().SetTrigger ("play");
			}
		} 
        tfScoreNum.text = Level.Instance.Score.ToString();


		float progressScale = 0;


		// The bar fills in segments: 0.1 to 0.43 below the first threshold, 0.43 to 0.65 up to the
		// second, 0.65 to 0.85 up to the third, then 1. With thresholds 1000, 2000 and 3000, a
		// score of 500 gives 0.1 + 0.5 × 0.33 = 0.265, and 1500 gives 0.43 + 0.5 × 0.22 = 0.54.
		if (maxScores != 0)
		{
		if (Level.Instance.Score < scoresLevels[0]) {
			progressScale = 0.1f + ((float)Level.Instance.Score / (float)scoresLevels[0]) * 0.33f;
		} else if (Level.Instance.Score < scoresLevels[1]) {
			progressScale = 0.43f + ((float)(Level.Instance.Score - scoresLevels [0]) / (float)(scoresLevels [1] - scoresLevels [0])) * 0.22f;
		} else if (Level.Instance.Score < scoresLevels[2]) {
			progressScale = 0.65f + ((float)(Level.Instance.Score - scoresLevels [1]) / (float)(scoresLevels [2] - scoresLevels [1])) * 0.2f;
		} else {
                progressScale = 1;
            }

	        progress.fillAmount = Mathf.Clamp (progressScale, 0, 1);
		}
	}

	public void SetMoves()
	{
        // Called every frame from Update, so the count follows CurrentCountBubbles without any
        // event.
        tfMovesNum.text = LevelManager.Instance.shotManager.CurrentCountBubbles.ToString();
	}

	public void SetTimer()
	{
	}

    public void SetStars(long[] scoresStars, long max)
    {
		// The thresholds and maximum stored here are what SetScore uses. Scores.current is reset,
		// and every star is hidden, so a new level starts with none lit.
		scoresLevels = scoresStars;
        maxScores = max;
		Scores.current = 0;

		float[] starsScales = {
			(float)scoresStars [0] / (float)maxScores, 
			(float)scoresStars [1] / (float)maxScores, 
			(float)scoresStars [2] / (float)maxScores
		};

		RectTransform fill = progress.GetComponent<RectTransform> ();
		float progressLeft = fill.rect.x;
		float progressRight = fill.rect.x + fill.rect.width;
		// The loop count comes from the level's thresholds, not the argument, and starsList holds
		// three stars.
		for (int i = 0; i < Level.Instance.current.scoresStars.Length; i++) {
			starsList [i].transform.FindChild ("star").gameObject.SetActive (false);
		} 
    }

    public void SetStarsShadow(bool active)
    {
    }

    public void UpdateBoostersInfo()
    {
        // Unlocked boosters are looked up for the current task type.
        var availableBoosters = Booster.GetUnlockedBoosters(Level.Instance.current.taskType, false);

        SetBoostersView((availableBoosters.Count <= 3));

        // Old icons are cleared before nine new slots are built, so repeated calls do not stack
        // icons.
        foreach (Transform t in boostersHolder.transform)
        {
            t.GetComponent<BoosterIcon>().DestroyObject();
        }
        
        int listSize = availableBoosters.Count - 1;
        for (int i = 0; i < 9; i++)
        {

            GameObject boost = Instantiate(boosterPrefab);
            RectTransform rt = boost.GetComponent<RectTransform>();
            BoosterIcon bi = boost.GetComponent<BoosterIcon>();
            boost.transform.SetParent(boostersHolder.transform);
            // Six slots per row, 75 units apart from x = 98, and rows 84 units apart from y = 22:
            // slot 7 sits at (173, 106).
            rt.localPosition = new Vector3(98 + (i % 6) * (75), 22 + (i / 6) * 84);
            rt.localScale = new Vector3(0.8f, 0.8f, 1);  
            // i <= Count − 1 means the slot has a booster; later slots are locked, and with more
            // than nine boosters only the first nine are shown.
            if (i <= listSize)
            {
                bi.booster = availableBoosters[i];
                bi.Initialize(true);
                // Boosters that are unlocked but not allowed on this task type stay visible but
                // deactivated, with their animation stopped.
                if (!availableBoosters[i].AllowedOnLevel(Level.Instance.current.taskType))
                {
                    bi.Deactivate();
                    bi.boosterIcon.GetComponent<Animator>().enabled = false;
                }

            }
            else
            {
                bi._Lock();
            }
        }
    }

    private void SetBoostersView(bool small)
    {

        RectTransform rtBoosters = boosters.GetComponent<RectTransform>();
        
    }

    private void Update()
    {
        SetTimer();
        SetMoves();
        // The booster buttons poll their counts each frame: a booster links only one button (item),
        // the landscape HUD's.
        foreach (BoosterIcon icon in boostersHolder.GetComponentsInChildren<BoosterIcon>())
            if (icon.booster != null)
                icon.UpdateCount();
    }

    public void HideGame()
    {
    }

    public void SetShadow(bool visible)
    {
        // The flag is set before the overlays change, so SetScore sees the new state from here on.
        shadowActive = visible;
        
        SetStarsShadow(visible);
        
        shadow.ForEach(shad => shad.SetActive(visible));
    }

    public override void OnScreenSizeChanged()
    {
        setMenuScale();
        setPosition();
        
        // Before the game starts, the HUD is always hidden.
        if (StatusBar.Instance.isGameStarted)
        {
            

            // The booster row is enlarged on narrower screens: 1.5 for aspect ratios from 0.6
            // up to (not including) 0.74, and 1.8 below 0.6. Anything from 0.74 up stays at 1.
            if (((float)Screen.width / (float)Screen.height) < 0.74f && ((float)Screen.width / (float)Screen.height) >= 0.6f)
            {
                BoosterScale.localScale = new Vector3(1.5f, 1.5f, 1f);
            }
            else if (((float)Screen.width / (float)Screen.height) < 0.6f)
            {
                BoosterScale.localScale = new Vector3(1.8f, 1.8f, 1f);
            }
            else
            {
                BoosterScale.localScale = new Vector3(1, 1, 1);
            }

            // The HUD stays active only in portrait; square or landscape screens hide it. For
            // example, 1080×1920 (ratio 0.5625) gets booster scale 1.8 and is shown.
            gameObject.SetActive(Screen.width < Screen.height);

           


        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
