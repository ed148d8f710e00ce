/*
 * Start screen with Play and Connect buttons, plus a more-games button that appears once
 * ChartboostManager reports its games loaded. Play tears the screen down and sends the player
 * either to the episode unlock flow or to the next level's start window, then opens the map, daily
 * wheel and no-ads window. Connect starts a Facebook login when the network is reachable.
 * DestroyDialog runs its teardown once, guarded by destroy, leaving the manager and GameEvents
 * events that Awake joined and destroying the object. Its first call also reports entering the
 * game.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Welcome : MonoBehaviour
{

    static Welcome _instance;
    public Image popupBG;    
    public Button btnPlayHoriz;
    public Text tf_btnPlayHoriz;
    public Button btnFBHoriz;
    public Text tf_btnFBHoriz;
    public GameObject btnMoreAds;
    public GameObject All_Buttons;

    public static Welcome Instance
    {
        get
        {
            return _instance;
        }
    }

    public bool destroy;
    public bool adShowed;

    /// <summary>
    /// Play clears this so that DestroyDialog skips its own daily offer. Play then shows that offer
    /// itself after routing.
    /// </summary>
    private bool nativeConnect = true;    

    public void Awake()
    {
        _instance = this;

        btnFBHoriz.onClick.AddListener(Connect);
        btnPlayHoriz.onClick.AddListener(Play);        
        btnMoreAds.GetComponent<Button>().onClick.AddListener(ChartboostManager.CM.ShowMoreAds);  

        btnMoreAds.SetActive(false);
        FacebookController.onConnectSuccess += OnConnectSuccess;
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();

        GameEvents.OnScreenSizeChanged += OnScreenSizeChanged;
        OnScreenSizeChanged();

        // Runs after half a second. StartAnimator checks the button for null because the screen
        // may already be destroyed by then.
        SimpleTimer.SetTimeout(StartAnimator, 0.5f);
        ChartboostManager.CM.eventLoadMoreGames += ShowMoreAdsButton;
    }

    /// <summary>
    /// Called when more games have loaded.
    /// </summary>
    private void ShowMoreAdsButton()
    {
        btnMoreAds.SetActive(true);
    }


    protected void setCenterPos()
    {
        RectTransform base_rect = gameObject.GetComponent<RectTransform>();
        base_rect.anchoredPosition = new Vector3(0, 0, 0);
    }

    protected void setScale()
    {
        float koeff = 1;
        // Landscape only: the scale makes the background fill the screen height, so 1080 / 720
        // gives 1.5. Portrait keeps a scale of 1.
        if (Screen.width >= Screen.height)
            koeff = Screen.height / popupBG.rectTransform.sizeDelta.y;
        
        RectTransform base_rect = gameObject.GetComponent<RectTransform>();
        base_rect.localScale = new Vector3(koeff, koeff, 1);
    }

    public void HideButton(bool state)
    {
        // Passing true shows the button group and passing false hides it.
        All_Buttons.SetActive(state);        
    }

    public void UpdateLocalization()
    {
        tf_btnPlayHoriz.text = Localization.t("button_play");
        tf_btnFBHoriz.text = Localization.t("button_connect");
    }

    void OnConnectSuccess()
    {
        btnFBHoriz.gameObject.SetActive(false);
        // After login the connect button is hidden and the more-games button takes its place.
        btnMoreAds.GetComponent<RectTransform>().anchoredPosition = btnFBHoriz.GetComponent<RectTransform>().anchoredPosition;        
    }

    public void onInitFbFail()
    {
        WDebug.Log("Init Fb fail");
        // The alert's callback retries Connect.
        Alert.Instance.ShowMessage("Error", "Fail connect to Facebook", Connect);
    }

    void Play()
    {    
        nativeConnect = false;
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        DestroyDialog();
        int unlockedEpisodeCount = Main.user.unlockedEpisodes.Count > 0 ? Main.user.unlockedEpisodes.Count : 0;
        // Opens the unlock flow when not all levels are done and the completed count equals the
        // end level of the episode at index unlockedEpisodes.Count. With end levels [15, 30], one
        // unlocked episode and 30 completed levels, episodes[1] opens. Otherwise the next level
        // starts, capped at LEVELS_COUNT.
        if (Main.user.levelsHistory.Count != GameConfig.LEVELS_COUNT && Main.user.levelsHistory.Count == Map.Instance.episodeEndLevels[unlockedEpisodeCount])
            Map.Instance.episodes[Main.user.unlockedEpisodes.Count].InitInfo();
        else
            LevelStart.Instance.InitInfo(Main.user.levelsHistory.Count + 1 < GameConfig.LEVELS_COUNT ? Main.user.levelsHistory.Count + 1 : GameConfig.LEVELS_COUNT);

        // LastEnterGame holds the UTC day of the year, so the coins offer shows at most once for
        // each such day.
        if (Main.user.LastEnterGame != DateTime.UtcNow.DayOfYear)
        {
            OfferPopup.Instance.InitInfo(OfferPopup.TypeOffer.Coins, "enter_game");
            Main.user.LastEnterGame = DateTime.UtcNow.DayOfYear;
            LocalStorage.Save();
        }
        StatusBar.Instance.ShowMap();
        DailyWheel.Instance.InitInfo();
        NoAdsWindow.Instance.InitInfo();
        LocalStorage.Save();
    }

    void Connect()    
    {        
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        // Without connectivity no login is attempted, and only the no-internet alert shows.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            FacebookInterface.Instance.Login();
            EventAnalysis.facebookController.currentPlace = "startWindow";
            EventAnalysis.flurryController.Events(EventAnalysis._FBConnect_Click, new string[] { "level", (Main.user.levelsHistory.Count + 1).ToString(), "place", "startWindow" });
        }
        else
        {
            Alert.Instance.ShowMessage(Localization.t("no_internet"), string.Empty,null);
        }
    }

    protected void Start()
    {
        gameObject.SetActive(true);   
    }

    public void OnInitialize()
    {
        // A player who is already logged in reconnects if the server connection check passes, and
        // otherwise goes straight into play.
        if (FB.IsLoggedIn)
        {
            if (FacebookInterface.Instance.facebookController.IsConnectionToServerOk())
                Connect(); 
            else        
                Play();
        }
    }

    void StartAnimator()
    {   
        if(btnFBHoriz != null)
            btnFBHoriz.GetComponent<Animator>().enabled = true;            
    }

    public void InitInfo()
    {
        gameObject.SetActive(true);
        setCenterPos();
        setScale();
    }    

    public void OnScreenSizeChanged()
    {
        // Square screens count as portrait, where the background is hidden.
        bool vertSize = Screen.width <= Screen.height;

        if (popupBG != null)
            popupBG.gameObject.SetActive(!vertSize);
        setScale();
    }

    public void DestroyDialog()
    {
        // Makes the teardown run only once, even when it is reached again.
        if (destroy)
            return;
        if (!adShowed)
        {
            adShowed = true;
            EventAnalysis.EnterGame();
            // Runs only when Play has not run, because Play shows the same daily offer itself.
            if (nativeConnect)
            {

                if (Main.user.LastEnterGame != DateTime.UtcNow.DayOfYear)
                {
                    OfferPopup.Instance.InitInfo(OfferPopup.TypeOffer.Coins, "enter_game");
                    Main.user.LastEnterGame = DateTime.UtcNow.DayOfYear;
                    LocalStorage.Save();
                }
            }
        }
        if (MainGame.Instance != null)
            MainGame.Instance.OnScreenSizeChanged();
        btnPlayHoriz.onClick.RemoveListener(Play);
        btnFBHoriz.onClick.RemoveListener(Connect);
        FacebookController.onConnectSuccess -= OnConnectSuccess;
        ChartboostManager.CM.eventLoadMoreGames -= ShowMoreAdsButton;
        GameEvents.OnLocanizationChanged -= UpdateLocalization;	
        GameEvents.OnScreenSizeChanged -= OnScreenSizeChanged;
        // Unity destroys the object at the end of the frame, so the flag set next still guards any
        // calls made in the meantime.
        Destroy(gameObject);
        destroy = true;
    }    
}
