/*
 * Drives the map-screen status bar. Awake looks up the lives, coins, rubies and messages blocks by
 * child name, scales the bar to the screen and subscribes to screen, localization, message and
 * star events. Start then attaches each button to a dialog opener. Most openers return early while
 * DialogManager.showList holds any dialog, so they do nothing while another dialog is listed as
 * shown. Update copies lives, timer and currency values from Main.user every frame. HideMap and
 * ShowMap switch between map and game; ShowMap also runs the challenge and gift checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusBar : MonoBehaviour
{
    private static StatusBar _instance;
    /// <summary>
    /// Unlike the dialog singletons, this getter creates nothing, so it stays null until Awake has
    /// run on the bar.
    /// </summary>
    public static StatusBar Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Reference width that setScale divides the longer screen side by, in both orientations.
    /// </summary>
    public float width;
    public float height;

    public Button livesBlock;
    public Button coinsBlock;
    public Button rubyBlock;
    public Button messagesBlock;
    public Button buttonAddLives;
    public Button buttonAddCoins;
    public Button buttonAddRubys;
    public Button buttonMessages;
    public Button buttonInviteFriends;
    public Button buttonGameCenter;
    public Button buttonMoreAds;
    public Button buttonBuggieChallange;
    public Button buttonFortune;
    public GameObject moreAds;
    public Button buttonDaiilyBonusIdle;
    public Text textFieldLivesCount;
    public Text textFieldTimer;
    public Text textFieldCoins;
    public Text textFieldRuby;
    public Text textFieldMessages;
    public Text textFieldStar;
    public Image prizeCheck;
    public ChallangeButton challangeSetting;

    public SettingsMenu settinsMenu;

    public bool isGameStarted = false;
    /// <summary>
    /// Keeps BuggieChallange.CheckTimeGift to the first ShowMap call only.
    /// </summary>
    private bool firstShow = true;

    private void Awake()
    {
        _instance = this;
        // The child names must match the prefab hierarchy: a missing child makes FindChild return
        // null, and the chained gameObject access then throws.
        livesBlock = gameObject.transform.FindChild("livesBlock").gameObject.GetComponent<Button>();
        coinsBlock = gameObject.transform.FindChild("coinsBlock").gameObject.GetComponent<Button>();
        rubyBlock = gameObject.transform.FindChild("rubysBlock").gameObject.GetComponent<Button>();
        messagesBlock = gameObject.transform.FindChild("messagesBlock").gameObject.GetComponent<Button>();
        textFieldLivesCount = livesBlock.transform.FindChild("textFieldLivesCount").gameObject.GetComponent<Text>();
        textFieldTimer = livesBlock.transform.FindChild("textFieldValue").gameObject.GetComponent<Text>();
        textFieldCoins = coinsBlock.transform.FindChild("textFieldValue").gameObject.GetComponent<Text>();
        textFieldRuby = rubyBlock.transform.FindChild("textFieldValue").gameObject.GetComponent<Text>();
        textFieldMessages = messagesBlock.transform.FindChild("textFieldValue").gameObject.GetComponent<Text>();
        buttonAddLives = livesBlock.transform.FindChild("buttonBuy").gameObject.GetComponent<Button>();
        buttonAddCoins = coinsBlock.transform.FindChild("buttonBuy").gameObject.GetComponent<Button>();
        buttonAddRubys = rubyBlock.transform.FindChild("buttonBuy").gameObject.GetComponent<Button>();
        buttonMessages = messagesBlock.transform.FindChild("popupBG").gameObject.GetComponent<Button>();

        // The bar is scaled once here and again on every screen-size event.
        setScale();

        GameEvents.OnScreenSizeChanged += OnScreenSizeChanged;
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        // A positive count shows the messages badge with that number, and zero hides it.
        GameEvents.MessageChange += (int count) => { UpdateMessage(count); };
        GameEvents.StarsChange += (int count) => { UpdateStars(count); };

        UpdateLocalization();
    }

    private void Start()
    {
        // Each block and its buy button open the same dialog, so tapping anywhere on a block
        // behaves like its buy button.
        buttonMoreAds.onClick.AddListener(ShowMoreAds);
        buttonAddLives.onClick.AddListener(ShowGetMoreLives);
        livesBlock.onClick.AddListener(ShowGetMoreLives);
        buttonAddCoins.onClick.AddListener(ShowBankCoins);
        coinsBlock.onClick.AddListener(ShowBankCoins);
        buttonAddRubys.onClick.AddListener(ShowBankRubys);
        rubyBlock.onClick.AddListener(ShowBankRubys);
        buttonMessages.onClick.AddListener(ShowMessages);
        buttonInviteFriends.onClick.AddListener(ShowGift);
        buttonGameCenter.onClick.AddListener(ShowGameCenter);
        buttonBuggieChallange.onClick.AddListener(ShowChallange);
        buttonFortune.onClick.AddListener(ShowFortune);

        settinsMenu.UpdateIcons();
        // The game-center button stays hidden, and the more-ads button appears only once the ad
        // manager raises its more-games-loaded event.
        buttonGameCenter.gameObject.SetActive(false);
        moreAds.SetActive(false);

        ChartboostManager.CM.eventLoadMoreGames += () => { moreAds.SetActive(true); };
        // Refreshes the challenge button after a social connect succeeds.
        FacebookController.onConnectSuccess += UpdateChallange;
    }

    public void ShowChallange()
    {
        // Does nothing while any dialog is listed as shown.
        if (DialogManager.showList.Count > 0)
            return;

        BuggieChallange.Instance.InitInfo();
    }

    public void ShowGetMoreLives()
    {
        if (DialogManager.showList.Count > 0)
            return;

        GetMoreLives.Instance.InitInfo();
    }

    public void ShowBankCoins()
    {
        if (DialogManager.showList.Count > 0)
            return;

        Bank.Instance.InitInfo(TypeBank.Coins, EventAnalysis.DEFAULT_BANK);

        // Logs the bank opening with the next level number and the game type; for example, 12
        // finished levels report level "13".
        EventAnalysis.flurryController.Events(EventAnalysis._Coins_bank_open, new string[] { "level", (Main.user.levelsHistory.Count + 1).ToString(), "place", Globals.gameType.ToString()});
    }

    public void ShowBankRubys()
    {
        if (DialogManager.showList.Count > 0)
            return;

        Bank.Instance.InitInfo(TypeBank.Rubys, EventAnalysis.DEFAULT_BANK);

        EventAnalysis.flurryController.Events(EventAnalysis._Coins_bank_open, new string[] { "level", (Main.user.levelsHistory.Count + 1).ToString(), "place", Globals.gameType.ToString() });
    }

    public void ShowMessages()
    {
        if (DialogManager.showList.Count > 0)
            return;

        Messages.Instance.InitInfo();
    }

    public void ShowShop()
    {
        Shop.Instance.InitInfo();
    }

    public void ShowHelp()
    {
        Help.Instance.InitInfo();
    }

    public void ShowGift()
    {
        if (DialogManager.showList.Count > 0)
            return;

        AskForHelp.Instance.InitInfo(TypeHelp.InviteFriend);
    }

    public void ShowGameCenter()
    {
        if (DialogManager.showList.Count > 0)
            return;

        GPAchievement.Instance.ShowAllAchievement();
    }

    public void ShowMoreAds()
    {
        ChartboostManager.CM.ShowMoreAds();
    }

    public void ShowFortune()
    {
        if (DialogManager.showList.Count > 0)
            return;

        DailyWheel.Instance.InitInfo(false);
    }

    private void OnScreenSizeChanged()
    {
        setScale();
    }

    private void Update()
    {
        UpdateTimer();
    }

    /// <summary>
    /// While a lives timer exists, it shows the MM:SS countdown and the buy button. With no timer
    /// and lives at the maximum, it hides the buy button and shows the localized max text. In any
    /// other case the timer text keeps its last value. The coin, ruby and life counts are rewritten
    /// on every call.
    /// </summary>
    private void UpdateTimer()
    {
        if (Main.user.livesTimer != null)
        {
            textFieldTimer.text = Main.user.livesTimer.GetTimeString("MM:SS");
            buttonAddLives.gameObject.SetActive(true);
        }
        else if (Main.user.lives == Main.user.maxLives)
        {
            buttonAddLives.gameObject.SetActive(false);
            textFieldTimer.text = Localization.t("lives_max");
        }

        textFieldCoins.text = Main.user.coins.ToString();
        textFieldRuby.text = Main.user.ruby.ToString();
        textFieldLivesCount.text = Main.user.lives.ToString();
    }

    private void UpdateMessage(int count)
    {
        if (count > 0)
        {
            textFieldMessages.enabled = true;
            textFieldMessages.text = count.ToString();

        }
        else
            textFieldMessages.enabled = false;
    }

    private void UpdateStars(int count)
    {
        // The total is three stars for each non-bonus level; for example, with LEVEL_COUNT 100 and
        // COUNT_BONUS_LEVEL 10 the text reads "count/270".
        textFieldStar.text = count + "/" + (3 * (GBB.LEVEL_COUNT - GBB.COUNT_BONUS_LEVEL));
    }

    /// <summary>
    /// The scale is the longer screen side divided by width. The size is then set to the screen
    /// size divided by that scale, so the rect covers the screen in unscaled units. For example,
    /// 1920x1080 with width 960 gives scale 2 and size 960x540.
    /// </summary>
    protected void setScale()
    {
        float scale;

        if (Screen.width > Screen.height)
            scale = Screen.width / width;
        else
            scale = Screen.height / width;

        RectTransform rl = gameObject.GetComponent<RectTransform>();
        rl.localScale = new Vector3(scale,
                                    scale,
                                    1);

        rl.anchoredPosition = Vector2.zero;
        rl.sizeDelta = new Vector2(Screen.width / scale,
                                   Screen.height / scale);
    }

    /// <summary>
    /// Switches to gameplay: it hides the map, settings and bar, sets isGameStarted, and then lets
    /// both game layouts recompute for the current screen.
    /// </summary>
    public void HideMap()
    {
        Map.Instance.SetVisible(false);
        settinsMenu.HardClose();
        StatusBar.Instance.gameObject.SetActive(false);
        isGameStarted = true;
        MainGame.Instance.OnScreenSizeChanged();
        MainGameVertical.Instance.OnScreenSizeChanged();
    }

    /// <summary>
    /// Returns to the map, restoring the bar and settings icons. It clears isGameStarted and
    /// force-closes the game menu before the layouts recompute.
    /// </summary>
    public void ShowMap()
    {
        Map.Instance.SetVisible(true);
        StatusBar.Instance.gameObject.SetActive(true);
        settinsMenu.UpdateIcons();
        isGameStarted = false;
        MainGame.Instance.menu.HardClose();
        MainGame.Instance.OnScreenSizeChanged();
        MainGameVertical.Instance.OnScreenSizeChanged();

        if (firstShow)
        {
            BuggieChallange.Instance.CheckTimeGift();
            firstShow = false;
        }

        // When a challenge is available, the button is refreshed and the gift is shown if the
        // challenge is complete; otherwise the challenge button is closed.
        if (BuggieChallange.Instance.isAvailableChallange())
        {
            UpdateChallange();
            if (BuggieChallange.Instance.isCompliteChallange())
            {
                BuggieChallange.Instance.ShowGift();
            }
        }
        else
            StatusBar.Instance.challangeSetting.CloseChallage();

        // The notification gift is offered on every return to the map.
        NotificationGift.Instance.ShowGift();
    }

    /// <summary>
    /// Checks availability again because the social connect event can call this outside ShowMap.
    /// </summary>
    private void UpdateChallange()
    {
        if (BuggieChallange.Instance.isAvailableChallange())
        {
            challangeSetting.UpdateButton(BuggieChallange.Instance.ChallangeTimer, BuggieChallange.Instance.GetLevelInfo());
        }
    }

    public void UpdateLocalization()
    {
    }
}
