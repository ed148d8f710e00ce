/*
 * Builds and shows the popup that comes before a level. InitInfo resets the per-level counters,
 * checks the player's lives, fills in the title, score target and earned stars, and rebuilds two
 * rows of booster icons from one prefab. It then shows the dialog next to the HighScores panel.
 * With no lives it opens GetMoreLives instead. The play button collects the usable start boosters
 * into selectedBoosters and starts the level, but they are activated only when
 * GameEvents.OnGameInitialized fires. In landscape, scaling and positioning leave room for the
 * HighScores width.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelStart : Dialog
{
#region EXPOSE_TO_EDITOR

    public Image popupBG;

    public Button buttonPlay;

    public Text tfPlay;

    public Text tfLevel;

    public Text tfBubble;

    public Text tfBoosters;

    public Text tfTarget;

    public GameObject booster;
    public GameObject boosterBubble;

    public GameObject boosters;

    public GameObject boosterPrefab;

    public GameObject star1, star2, star3;

    public InputField inputField;

    private GameObject[] stars;
    /// <summary>
    /// When this is null, Instance fills it through SetInstance; Awake also sets it, and
    /// DestroyDialog resets it to null.
    /// </summary>
    private static LevelStart _instance;
    /// <summary>
    /// InitInfo passes this to SimpleTimer.RemoveTimer on every call, before the level-range and
    /// readiness checks.
    /// </summary>
    internal static SimpleTimer nextLevelTimer;

    public bool buttonPlayClicked;

	/// <summary>
	/// OnButtonPlayClick adds to this list, and ActivateSelectedBoosters consumes it and replaces
	/// it with a new empty one.
	/// </summary>
	public List<Booster> selectedBoosters = new List<Booster>();

	private const int BOOSTERS_IN_ROW = 3;

    #endregion

    public static LevelStart Instance
    {
        get
        {
            if (_instance == null) {
                SetInstance(out _instance);
            }
            return _instance;
        }
    }

    private Vector2 centerPosition = new Vector2(275, -579);
    private Vector2 leftPosition = new Vector2(164, -579);

    public override void Awake()
    {
        _instance = this;
        destroyable = false;
        buttonClose = gameObject.transform.FindChild("Main/buttonClose").gameObject.GetComponent<Button>();
        // SetStars indexes this array, so it must exist before InitInfo runs.
        stars = new[] { star1, star2, star3 };
        buttonPlay.onClick.AddListener (OnButtonPlayClick);
        BoosterBlocked.Instance.Awake();
        buttonClose.onClick.AddListener (HideHighScores);
        inputField.gameObject.SetActive(false);
        // These handlers are removed in DestroyDialog; without OnGameInitialized, the boosters
        // chosen on play would never be activated.
        GameEvents.OnGameInitialized += ActivateSelectedBoosters;
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
        base.Awake ();
        Start();
    }

    public void UpdateLocalization () {
        tfPlay.text = Localization.t("button_play");
        tfBubble.text = Localization.t("popup_start_bubbles");
        tfBoosters.text = Localization.t("popup_start_booster");
    }

    /// <summary>
    /// Fits the popup into 90% of the screen on both axes and uses the smaller factor. Example in
    /// landscape: a background of 600x900 plus a HighScores width of 400 on a 1920x1080 screen
    /// gives 1920/1000=1.92 and 1080/900=1.2, so the scale is min(1.728, 1.08)=1.08.
    /// </summary>
    protected override void setScale()
    {
        // ширину и высоту берём из спрайта
        Transform t = gameObject.transform.FindChild("Main/popupBG");
        Image bg = t.gameObject.GetComponent<Image>();
        float x, y;
        if (Screen.width > Screen.height)
        {
            x = bg.rectTransform.sizeDelta.x + HighScores.Instance.width;
            y = bg.rectTransform.sizeDelta.y;
        }
        else
        {
            x = bg.rectTransform.sizeDelta.x;
            y = bg.rectTransform.sizeDelta.y;
        }

        float scaleX = Screen.width / x;
        float scaleY = Screen.height / y;

        // берём минимальный
        float scale = Mathf.Min(scaleX * 0.9f, scaleY * 0.9f);

        RectTransform rectK = gameObject.GetComponent<RectTransform>();
        rectK.localScale = new Vector3(scale, scale, 1f);
    }

    /// <summary>
    /// Positions the popup from its current localScale, so setScale must run first, as
    /// OnScreenSizeChanged does. It also tells HighScores which layout to use, but only while this
    /// object is active.
    /// </summary>
    protected override void setCenterPos()
    {

        RectTransform rect = gameObject.GetComponent<RectTransform>();
        rect.position = new Vector3(0, 0, 0);

        // получаем его размеры и масштаб
        float scaleX = rect.localScale.x;
        float scaleY = rect.localScale.y;

        Transform t = gameObject.transform.FindChild("Main/popupBG");
        Image bg = t.gameObject.GetComponent<Image>();

        // Integer casts truncate, and Screen.height/2 is integer division. Portrait example: a
        // 1080x1920 screen, a 600x900 background and scale 1.6 give x=540-480=60 and
        // y=960+720=1680. Landscape shifts x left of 1/1.7 of the width by a quarter of the scaled
        // background and HighScores widths.
        int centerPosX, centerPosY;
        if (Screen.width > Screen.height)
        {
            centerPosX = (int)(Screen.width / 1.7f - popupBG.rectTransform.sizeDelta.x /4f * scaleX - (HighScores.Instance.width/4) * scaleX);
            centerPosY = (int)(Screen.height /2 + popupBG.rectTransform.sizeDelta.y/2f * scaleY);
            if (gameObject.activeSelf)
            {
                HighScores.Instance.Display(true);
            }
        }
        else
        {
            centerPosX = (int)(Screen.width /2 - popupBG.rectTransform.sizeDelta.x/2f * scaleX);
            centerPosY = (int)(Screen.height /2 + popupBG.rectTransform.sizeDelta.y * scaleY/2f);
            if (gameObject.activeSelf)
            {
                HighScores.Instance.Display(false);
            }
        }
        gameObject.transform.position = new Vector3(centerPosX, centerPosY, 0);
    }

    private void HideHighScores() {
        HighScores.Instance.HideThis();
    }

    /// <summary>
    /// Each selected booster is activated once, then the list is replaced so the same picks do not
    /// carry into the next game.
    /// </summary>
    private void ActivateSelectedBoosters () {
        selectedBoosters.ForEach (boost => boost.activate());
        selectedBoosters = new List<Booster>();
    }

    /// <summary>
    /// The Globals counters and the PreGame state are set before the early returns. So even when id
    /// exceeds LEVELS_COUNT or DialogManager is not ready, they are reset while nothing is shown.
    /// </summary>
    public void InitInfo(int id)
    {
        Globals.EndLevel = 1;
        Globals.EndLevelAds = 0;
        Globals.EndLevelBuys = 0;
        Globals.CountTaps = 0;
        Globals.CountShots = 0;

        Globals.gameType = GameType.PreGame;
		SimpleTimer.RemoveTimer(nextLevelTimer);
        if(id > GameConfig.LEVELS_COUNT)
            return;

        if (!DialogManager.isReadyShowed())
            return;

        // если есть жизни, показываем диалог прохождения
        if (Main.user.lives > 0)
        {
            BoosterBlocked.Instance.Hide();
            
            Level.Instance.Initialize(id);
            tfTarget.text = Localization.t("popup_level_start_scores_target", new object[]{ LevelsData.getLevel(id).scoresStars[0] });
            tfLevel.text = Localization.t("level_number_title", id);
            // levelsHistory is indexed by id-1, so a Count of at least id means this level has an
            // entry. Its stars are shown; otherwise the stars are cleared.
            if (Main.user.levelsHistory.Count >= id)
                SetStars(Level.Instance.GetStarsCount(Main.user.levelsHistory[id-1]));
            else
                SetStars(0);

            // Создаем и позиционируем бустеры
            List<Booster> startBoosters = Booster.GetStartBoosters();

            // Icons from an earlier call are destroyed before new ones are built, so the row does
            // not accumulate.
            foreach (Transform child in boosters.transform)
                child.GetComponent<BoosterIcon>().DestroyObject();

            for (int i = 0; i < startBoosters.Count; i++)
            {
                GameObject go = Instantiate(boosterPrefab);
                go.transform.SetParent(boosters.transform);
                RectTransform iconRect = go.GetComponent<RectTransform>();
				LevelStartBoosterIcon item = go.GetComponent<LevelStartBoosterIcon>();
                Vector3 newPos = new Vector3();
				// x = -135 + 90*i, so icons 0..3 sit at -135, -45, 45 and 135.
				newPos.x = -3 * 45f + i * 90;
                iconRect.anchoredPosition = newPos;
                iconRect.localScale = new Vector3(1, 1, 1);
                item.booster = startBoosters[i];
                item.name = "Booster";
                startBoosters[i].item = item;
                item.Initialize(true);
                // A start booster is locked when its level requirement exceeds the number of
                // levels in history or its star requirement exceeds the user's stars.
                if (startBoosters[i].levelNeed > Main.user.levelsHistory.Count ||
					startBoosters[i].star > Main.user.Stars)
                    item._Lock();
				
            }

            List<Booster> bubbleBoosters = Booster.GetUnlockedBubble(false);

            // Null entries sort first, and the negated comparison orders the rest by descending
            // levelNeed.
            bubbleBoosters.Sort((Booster x, Booster y) => {
                if (x == null && y == null)
                    return 0;
                if (x == null)
                    return -1;
                if (y == null)
                    return 1;
                return -(x.levelNeed.CompareTo(y.levelNeed));
            });
            
            foreach (Transform child in boosterBubble.transform)
                child.GetComponent<BoosterIcon>().DestroyObject();

            for (int i = 0; i < bubbleBoosters.Count; i++)
            {
                GameObject go = Instantiate(boosterPrefab);
                go.transform.SetParent(boosterBubble.transform);
                RectTransform iconRect = go.GetComponent<RectTransform>();
				LevelStartBoosterIcon item = go.GetComponent<LevelStartBoosterIcon>();
                Vector3 newPos = new Vector3();
                // Combined with the negation on the next line, x = 100 - 100*i: 100, 0, -100. The
                // first icon (highest levelNeed) is therefore at the right.
                newPos.x = -2f * 50f + i * 100;
                newPos.x *= -1;
                iconRect.anchoredPosition = newPos;
                iconRect.localScale = new Vector3(1, 1, 1);
                item.booster = bubbleBoosters[i];
                item.name = "Booster";
                bubbleBoosters[i].item = item;
                item.Initialize(true);
                // Bubble boosters are locked only by level, not by stars.
                if (bubbleBoosters[i].levelNeed > Main.user.levelsHistory.Count)
                    item._Lock();
            }

            MainGame.Instance.menu.HardClose();
            // HighScores is sized to 90% of the popup background. Making it the first sibling
            // under Move draws it behind the popup's other children.
            HighScores.Instance.InitInfo(this, popupBG.transform.position, new Vector2(popupBG.rectTransform.sizeDelta.x, popupBG.rectTransform.sizeDelta.y) * 0.9f, new Vector2(0, 0));
            HighScores.Instance.transform.SetParent(gameObject.transform.FindChild("Move"));
            HighScores.Instance.transform.SetAsFirstSibling();
            // Activation must come before OnScreenSizeChanged, which does nothing while the object
            // is inactive.
            gameObject.SetActive(true);
            OnScreenSizeChanged();
            DialogManager.ShowDialog(this);
        }
        // иначе - показываем диалог получения жизней
        else
        {
            GetMoreLives.Instance.InitInfo();
            EventAnalysis.flurryController.Events(EventAnalysis._NoLives, new string[]{"level", id.ToString()});
        }
    }

    /// <summary>
    /// Scale is applied before centering because setCenterPos reads localScale, and HighScores then
    /// follows the new background position.
    /// </summary>
    public override void OnScreenSizeChanged () {
        if (gameObject.activeSelf) {
            setScale();
            setCenterPos();
            HighScores.Instance.UpdatePosition(popupBG.transform.position, popupBG.rectTransform.sizeDelta * 0.9f, new Vector2(0f, 0f));
        }
    }

    private void OnButtonPlayClick()
    {
        // Clicks are ignored while the dialog is animating, so the level cannot start twice.
        if (animating)
            return;
        
        Tutorial.Instance.HideTutorial();
        Globals.ShowAnimation = true;
        Globals.gameType = GameType.InGame;
        LevelPreloaderAnimation.Instance.Init(true);
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        HighScores.Instance.HideThis();

        foreach (Transform child in boosters.transform) {
            BoosterIcon icon = child.GetComponent<BoosterIcon>();
            // Only start boosters the player owns, that are not bubble boosters and whose level
            // and star requirements are met (the icons not locked) are carried into the game.
            if (icon.booster.count > 0 &&
                !icon.booster.isBubble &&
                icon.booster.levelNeed <= Main.user.levelsHistory.Count &&
                icon.booster.star <= Main.user.Stars) {
                selectedBoosters.Add(icon.booster);
            }
        }

        DialogManager.HideAll();
        Level.Instance.InitializeLevel();

        Globals.StartLevelTime = Main.GetUnixTime();
        EventAnalysis.StartLevelAnalytics(Level.Instance.current.id);
        // A PlayerPrefs key per level id marks the first start on this device. unic_start is true
        // only for that first start.
        if (!PlayerPrefs.HasKey("StartLevel_" + Level.Instance.current.id)) {
            EventAnalysis.StartLevelAnalyticsUnic(Level.Instance.current.id);
            PlayerPrefs.SetInt("StartLevel_" + Level.Instance.current.id, 1);
            Globals.unic_start = true;
        } else {
            Globals.unic_start = false;
        }
    }

    /// <summary>
    /// Skipping sets both Scores.current and the level score to the first star threshold, then
    /// opens LevelCompleted as if the target had been reached.
    /// </summary>
    private  void OnButtonSkipClick()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        HighScores.Instance.HideThis();
        DialogManager.HideDialog(Instance);
        Scores.current = (int)Level.Instance.current.scoresStars[0];
        Level.Instance.Score = (int)Level.Instance.current.scoresStars[0];
        EventAnalysis.flurryController.Events(EventAnalysis._Skip_Level, new string[]{"level", Level.Instance.current.id.ToString()});
        LevelCompleted.Instance.InitInfo();
    }

    public void SetStars(int numOfStars)
    {
        // More than three throws; zero or a negative count leaves every star hidden.
        if (numOfStars > 3)
            throw new System.Exception("Number of stars can't be > 3. Now it = " + numOfStars);
        
        System.Array.ForEach(stars, go => go.SetActive(false));

        for (int i = 0; i < numOfStars; i++)
        {
            stars[i].SetActive(true);
        }
    }

    public override void Show()
    {
        base.Show();
        OnScreenSizeChanged();
    }

    public override void OnHide()
    {
        // Hiding moves the popup far off-screen to x=10000 rather than only deactivating it.
        transform.position = new Vector3(10000, 0, 0);
        base.OnHide();
    }

    /// <summary>
    /// Reverses the Awake subscriptions and clears _instance, so the next Instance access goes
    /// through SetInstance again.
    /// </summary>
    public override void DestroyDialog() {
        buttonPlay.onClick.RemoveListener (OnButtonPlayClick);
        buttonClose.onClick.RemoveListener (HideHighScores);
        GameEvents.OnGameInitialized -= ActivateSelectedBoosters;
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        _instance = null;
        HighScores.Instance.DestroyDialog();
        base.DestroyDialog();
    }
}
