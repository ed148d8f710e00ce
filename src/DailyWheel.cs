/*
 * Runs the fortune wheel popup. Start reads the gifts and their chances from a JSON asset into the
 * wheel items. UpdateStateWindow binds the spin button to a free, ad or ruby-paid spin, depending
 * on what has been used today. Each spin path ends in SuccessBuySpin, which stores the chosen
 * prize index in needBooster; StartRotate, hooked to customPlayAnim, then runs Spining, which
 * turns the wheel, grants that prize and, two seconds later, restores the buttons and recomputes
 * the state. Free and ad use are tracked by day of year in PlayerPrefs, and the paid price grows
 * with each paid spin.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class DailyWheel : Dialog
{
    private static DailyWheel _instance;
    public TextAsset configGifts;

    public Sprite[] all_icons;

    public WheelItem[] wheelItems;

    public RectTransform mainWheel;

    public int needBooster;
    public Text tf_title;

    public Text tf_descr;

    public Button btnSpin;

    public Text tf_spin;

    public Image ruby_button;

    public Text tf_cost;

    public RectTransform lightRotateAnim;

    public Animator buggieAnimator;

    public CustomButton customPlayAnim;
    private TypeDailyWindowState stateWindow;
    #region Animation Effect
    public GameObject Effect;
    public Image animIco;
    public Animator anim;
    #endregion
    private bool _init;
    /// <summary>
    /// Layouts for the spin label: full width when no cost is shown, or shifted right and narrowed
    /// to leave room for the ruby icon and price.
    /// </summary>
    private Vector2 free_postion = new Vector2(0, 0);
    private Vector2 free_size = new Vector2(147, 33);
    private Vector2 pay_postion = new Vector2(46, 0);
    private Vector2 pay_size = new Vector2(87, 33);


    #region Чекер где крутится колесо
    /// <summary>
    /// Day of year of the last free and ad spin; -1 when never saved, which matches no day.
    /// </summary>
    private int _lastPickFree;
    private int _lastPickAds;
    #endregion

    /// <summary>
    /// Creates the dialog from its prefab on first access; Awake also assigns _instance when the
    /// object wakes.
    /// </summary>
    public static DailyWheel Instance
    {
        get
        {
            if (_instance == null)
                SetInstance(out _instance);
            return _instance;
        }
    }

    /// <summary>
    /// Number of paid spins taken while this object lives; each one raises the price by
    /// payInfo.count, and it is not written to PlayerPrefs.
    /// </summary>
    private int currentBuy = 0;
    private GoodsEntity payInfo;

    private float rotationSpeed = 360;
    /// <summary>
    /// Deceleration in degrees per second squared, used in the last phase of Spining.
    /// </summary>
    private float breakSpeed = 45.3f;

    private string nameKey = "count_pick_wheel";//переменная для сохранения колличества рулений колеса
    /// <summary>
    /// Scripted prize ids, 1-based, handed out in order on the first spins before chances take
    /// over; with this single entry, only the first spin is scripted and it lands on wheelItems[7].
    /// </summary>
    private int[] idsPrizes = new int[] { 8 };
    private List<double> changeList = new List<double>();//Массив процентов выпадения бустеров
    /// <summary>
    /// Update steps the light once every 0.1 seconds.
    /// </summary>
    private float timer = 0.1f;
    private float currentTimer = 0;
    /// <summary>
    /// destroyable false keeps the object when it is hidden, so currentBuy and the loaded gifts
    /// persist between openings. base.Awake calls Initialize again, which returns at once because
    /// the flag is already set.
    /// </summary>
    public override void Awake()
    {
        _instance = this;
        destroyable = false;
        buttonClose = gameObject.transform.FindChild("Main/buttonClose").gameObject.GetComponent<Button>();
        buttonClose.onClick.AddListener(OnBtnCloseClick);
        base.Initialize();
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        GameEvents.LevelComplete += CheckFortune;
        UpdateLocalization();
        base.Awake();
        // A missing key gives -1, which matches no day of year, so the first opening offers a free
        // spin.
        _lastPickFree = PlayerPrefs.HasKey("daily_gift_lastPick") ? PlayerPrefs.GetInt("daily_gift_lastPick") : -1;
        _lastPickAds = PlayerPrefs.HasKey("daily_gift_lastPickAds") ? PlayerPrefs.GetInt("daily_gift_lastPickAds") : -1;
        customPlayAnim.AddListener(StartRotate);
    }

    /// <summary>
    /// Opens the wheel after level 1 is completed, only once ever because of start_show; if no free
    /// spin has been taken yet, the close button is hidden. The handler removes itself only in that
    /// case, so it stays subscribed through other levels.
    /// </summary>
    private void CheckFortune(int level)
    {
        if (level == 1 && PlayerPrefs.GetInt("start_show", 0) == 0)
        {
            InitInfo(PlayerPrefs.GetInt(KEY_SPIN, 0) == 0);
            PlayerPrefs.SetInt("start_show", 1);
            GameEvents.LevelComplete -= CheckFortune;
        }
    }

    private void StartRotate()
    {
        StartCoroutine(Spining());
    }
    private void Start()
    {
        // Prevents the items from being built twice and the chances from being appended twice into
        // changeList.
        if (_init) return;
        JSONObject jsonInfo = new JSONObject(configGifts.ToString());
        _init = true;
        foreach (JSONObject gift in jsonInfo["currency"].list)
        {
            Sprite ico = null;
            int[] id_boosters = null;
            if (gift.HasField("id_boost"))
            {
                // The icon comes from the first booster id; an ico field, 1-based into all_icons,
                // overrides it.
                ico = Booster.GetBoosterByType((int) gift["id_boost"].list[0].n).GetIcon();
                id_boosters = gift["id_boost"].list.ConvertAll(input=>(int)input.n).ToArray();
            }

            if (gift.HasField("ico"))
                ico = all_icons[(int)gift["ico"].n - 1];
            // The id is 1-based into wheelItems, but each chance is appended in file order, and
            // GetProcentIndex returns list positions that are used as wheelItems indexes. So a
            // chance applies to its own gift only when the gifts are listed in id order.
            wheelItems[(int)gift["id"].n-1].Init((TypeDailyGift)(int)gift["type"].n, (int)gift["count"].n, ico , id_boosters);
            changeList.Add(gift["chance"].n);
        }
    }

    public void UpdateLocalization()
    {
        tf_title.text = Localization.t("Fortune_Title");
        tf_descr.text = Localization.t("Fortune_Descr");
    }

    private void AdsFail()
    {
        btnSpin.interactable = true;
    }

    private string KEY_SPIN = "FIRSTSPIN";

    /// <summary>
    /// Shared by the free button and the ad reward; the FIRSTSPIN flag set here is what
    /// CheckFortune reads to decide whether the close button is hidden.
    /// </summary>
    private void FreeSpin()
    {
        PlayerPrefs.SetInt(KEY_SPIN, 1);
        ClickButton();
        SuccessBuySpin();
    }

    private void SuccessReward()
    {
        FreeSpin();
        EventAnalysis.AdsAnalytics("Daily Wheel", ((TypeAds)VideoAdsManager.Instance.currentAds).ToString());
    }

    /// <summary>
    /// Only the spin button is disabled here, and AdsFail re-enables just that one.
    /// </summary>
    private void AdsSpin()
    {
        btnSpin.interactable = false;
        // The argument is 1 minus the saved "daily_wheel" value, so with the default of 1 it is
        // 0.
        VideoAdsManager.Instance.ShowVideo("daily_wheel", 1, SuccessReward, AdsFail, 1f - PlayerPrefs.GetInt("daily_wheel", 1) / 1f, TypeAds.Test, AdsConfig.REWARD_WHEEL);
    }

    /// <summary>
    /// The price is the base ruby cost plus count for each earlier paid spin: cost_ruby 10 and
    /// count 5 give 10, 15, then 20. A logged-in user is charged through the server; otherwise
    /// rubies are deducted locally. With too few rubies, both buttons come back and the ruby bank
    /// opens.
    /// </summary>
    private void PaySpin()
    {
        ClickButton();
        int buyCost = (payInfo.cost_ruby + payInfo.count*currentBuy);
        if (Main.user.ruby >=buyCost)
        {
            if(FB.IsLoggedIn || Main.user.lastLoginId != string.Empty)
                BuyBoosters(buyCost);
            else
            {
                Main.user.ruby -= buyCost;
                SuccessBuySpin();
            }
        }
        else
        {
            btnSpin.interactable = true;
            buttonClose.interactable = true;
            Bank.Instance.InitInfo(TypeBank.Rubys, EventAnalysis.FORTUNE_WINDOW);
        }
    }

    private void ClickButton()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_SPIN);
        btnSpin.interactable = false;
        buttonClose.interactable = false;
    }

    /// <summary>
    /// The failure handler is attached before the request and removed by both outcomes, so it
    /// reacts only to this save. The ruby balance is replaced by the server's coins value instead
    /// of being reduced locally.
    /// </summary>
    public void BuyBoosters(int cost)
    {
        Http.OnFail += OnFail;
        LevelPreloaderAnimation.Instance.Init(true);
        ServerAPI.SaveBalance(delegate (JSONObject obj)
        {
            Http.OnFail -= OnFail;
            Main.user.ruby = (int)obj["coins"].n;
            SuccessBuySpin();
            LevelPreloaderAnimation.Instance.Init(false);
        }, -cost);
    }

    private void OnFail()
    {
        btnSpin.interactable = true;
        buttonClose.interactable = true;
        Http.OnFail -= OnFail;
        LevelPreloaderAnimation.Instance.Init(false);
        Alert.Instance.ShowMessage(Localization.t("no_internet"), string.Empty, null);
    }

    /// <summary>
    /// paySum is computed before currentBuy is incremented, so analytics receives the price
    /// actually charged. needBooster must be set here before StartRotate starts Spining, which
    /// reads it.
    /// </summary>
    private void SuccessBuySpin()
    {
        int paySum = stateWindow == TypeDailyWindowState.PAY ? (payInfo.cost_ruby + (payInfo.count * currentBuy)) : 0;
        needBooster = GetIndex();
        Main.user.lastSpinWheel = Main.GetUnixTime();
        EventAnalysis.SpinFortuneAnalytics(wheelItems[needBooster].GetInfoPrize(), paySum, stateWindow.ToString());

        buggieAnimator.Play("buggieStartRotate");
        switch (stateWindow)
        {
            case TypeDailyWindowState.FREE:
                // Only the day-of-year number is stored, so another free spin is offered once that
                // number changes, for example from 45 to 46.
                _lastPickFree = GlobalTime.CurrentTime.DayOfYear;
                PlayerPrefs.SetInt("daily_gift_lastPick", _lastPickFree);
                break;
            case TypeDailyWindowState.ADS:
                _lastPickAds = GlobalTime.CurrentTime.DayOfYear;
                PlayerPrefs.SetInt("daily_gift_lastPickAds", _lastPickAds);
                break;
            case TypeDailyWindowState.PAY:
                currentBuy++;
                break;
        }
    }

    private void CanselSpin()
    {
        btnSpin.interactable = true;
        buttonClose.interactable = true;
    }

    /// <summary>
    /// Scripted prizes come first: while the saved count is below idsPrizes.Length, the next id
    /// minus one is returned and the count is saved. After that every call goes to the chances, and
    /// the counter is no longer written.
    /// </summary>
    private int GetIndex()
    {
        var countSpin = PlayerPrefs.GetInt(nameKey, 0);
        if (idsPrizes.Length <= countSpin)
            return GetProcentIndex();

        int indexPrize = idsPrizes[countSpin] - 1;
        countSpin++;
        PlayerPrefs.SetInt(nameKey, countSpin);
        return indexPrize;
    }
        
    private int GetProcentIndex()//Функция возвращающая индекс бустера на основы вероятности выигрыша
    {
        // Cumulative draw: with chances 0.5, 0.3 and 0.2 and rand 0.6, the running sum passes 0.5
        // and then reaches 0.8, so index 1 is returned. If the chances sum to no more than rand,
        // the result is index 0.
        double rand = UnityEngine.Random.Range(0f, 1f);
        double bufValue = 0;
        for (int i = 0; i < changeList.Count; i++)
        {
            bufValue += changeList[i];
            if (rand < bufValue)
                return i;
        }
        return 0;
    }

    /// <summary>
    /// Runs in three phases: accelerate at 200 degrees per second squared up to 360 degrees per
    /// second, cruise until near the target angle, then brake at breakSpeed until the wheel stops.
    /// </summary>
    private IEnumerator Spining()
    {
        SoundCollection.PlaySound(SoundEffects.ROTATE_SPIN);
        // Uses integer division: with 8 items and needBooster 3 this is 45 * 3 + 7 = 142 degrees;
        // with 7 items each step is 51 degrees.
        float neededAngl = 360 / wheelItems.Length * needBooster + 7;
        rotationSpeed = 0;
        while (rotationSpeed < 360)
        {
            rotationSpeed += 200 * Time.deltaTime;
            mainWheel.Rotate(0, 0, rotationSpeed * Time.deltaTime);
            yield return null;
        }
        rotationSpeed = 360;
        // Keeps spinning at full speed until within 5 degrees of the target angle, or within half
        // a frame's turn when a frame turns it further than 10 degrees, so no turn steps over it.
        while (Mathf.Abs(Mathf.DeltaAngle(mainWheel.eulerAngles.z, neededAngl)) > Mathf.Max(5f, rotationSpeed * Time.deltaTime / 2))
        {
            mainWheel.Rotate(0, 0, rotationSpeed * Time.deltaTime);
            yield return null;
        }

        // Braking from 360 at 45.3 degrees per second squared turns the wheel roughly another 360²
        // / (2 × 45.3) ≈ 1430 degrees, just under four turns, before it stops.
        while (rotationSpeed != 0)
        {
            mainWheel.rotation = Quaternion.Euler(0f, 0f, mainWheel.eulerAngles.z + rotationSpeed * Time.deltaTime);
            // Clamping at 0 lets the != 0 test end the loop exactly, instead of letting the speed
            // go negative.
            rotationSpeed = Mathf.Clamp(rotationSpeed - Time.deltaTime * breakSpeed, 0, int.MaxValue);
            yield return null;
        }

        //prize
        animIco.sprite = wheelItems[needBooster].i_Ico.sprite;
        // The prize is granted only after the wheel has come to rest.
        wheelItems[needBooster].GetPrize();

        Effect.SetActive(true);
        anim.enabled = true;
        SoundCollection.PlaySound(SoundEffects.GET_PRIZE);
        anim.Play("DailyBonusSpin");
        // After two seconds the buttons return, the close button appears even on a first-time
        // opening, and the state is recomputed, for example from FREE to ADS or PAY.
        SimpleTimer.SetTimeout(()=> 
        {
            btnSpin.interactable = true;
            buttonClose.interactable = true;
            buttonClose.gameObject.SetActive(true);
            UpdateStateWindow();
        }, 2f);
    }

    /// <summary>
    /// Shows the ruby icon and the same price that PaySpin charges, moving the label to make room
    /// for them.
    /// </summary>
    private void EnablePay()
    {
        tf_spin.rectTransform.anchoredPosition = pay_postion;
        tf_spin.rectTransform.sizeDelta = pay_size;

        tf_spin.text = Localization.t("Fortune_Spin");
        ruby_button.enabled = true;
        tf_cost.enabled = true;
        tf_cost.text = (payInfo.cost_ruby + (payInfo.count * currentBuy)).ToString();


    }
    private void DisablePay(bool isAds = false)
    {
        if (isAds)
        {
            tf_spin.text = Localization.t("free_module_watch");
        }
        else
        {
            tf_spin.text = Localization.t("Fortune_Free_Spin");
        }
        tf_spin.rectTransform.anchoredPosition = free_postion;
        tf_spin.rectTransform.sizeDelta = free_size;

        ruby_button.enabled = false;
        tf_cost.enabled = false;
    }

    /// <summary>
    /// Same placement as the base class, except y is scaled by 0.7: bg 600x800, scale 1 and screen
    /// height 1000 give x 300 and y (500 + 400) / 2 = 450, which is placed at 315.
    /// </summary>
    protected override void setCenterPos()
    {
        RectTransform rect = gameObject.GetComponent<RectTransform>();
        rect.position = new Vector3(0f, 0f, 0f);
        float scaleX = rect.localScale.x;
        float scaleY = rect.localScale.y;

        Transform main = gameObject.transform.FindChild("Main/popupBG");
        if (main == null)
            main = gameObject.transform.FindChild("popupBG");

        RectTransform bg = main.gameObject.GetComponent<RectTransform>();
        int x = (int)((bg.sizeDelta.x / 2) * scaleX);
        int y = (int)((Screen.height/2) + (bg.sizeDelta.y / 2) * scaleX) / 2;

        rect.anchoredPosition = new Vector3(-x, y * 0.7f, 0f);
    }

    public override void OnHide()
    {
        Effect.SetActive(false);
        base.OnHide();
    }

    /// <summary>
    /// payInfo is loaded before the window is shown because PaySpin and EnablePay read it. first
    /// hides the close button until a spin finishes.
    /// </summary>
    internal void InitInfo(bool first = false)
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        payInfo = ShopGoods.GetItemById(Booster.ITEM_FORTUNE);
        DialogManager.ShowDialog(Instance);

        buttonClose.gameObject.SetActive(!first);
        btnSpin.interactable = true;
        buttonClose.interactable = true;
        tf_spin.text = Localization.t("daily_gift_spin");
        UpdateStateWindow();
    }

    /// <summary>
    /// Priority order: one free spin per day; otherwise, non-paying users with enough completed
    /// levels get one ad spin per day while a reward video is available; everyone else pays.
    /// </summary>
    private void UpdateStateWindow()
    {
        if (_lastPickFree != GlobalTime.CurrentTime.DayOfYear)
        {
            stateWindow = TypeDailyWindowState.FREE;
        }
        else if (!Main.user.Pays && Main.user.levelsHistory.Count >= AdsConfig.START_REWARD)
        {
            if (_lastPickAds != GlobalTime.CurrentTime.DayOfYear && VideoAdsManager.IsAvailableReward(AdsConfig.REWARD_WHEEL))
                stateWindow = TypeDailyWindowState.ADS;
            else
                stateWindow = TypeDailyWindowState.PAY;
        }
        else
            stateWindow = TypeDailyWindowState.PAY;


        // Clearing the listeners first keeps exactly one spin handler bound.
        btnSpin.onClick.RemoveAllListeners();
        switch (stateWindow)
        {
            case TypeDailyWindowState.FREE:
                btnSpin.onClick.AddListener(FreeSpin);
                DisablePay(false);
                break;
            case TypeDailyWindowState.ADS:
                btnSpin.onClick.AddListener(AdsSpin);
                DisablePay(true);
                break;
            case TypeDailyWindowState.PAY:
                btnSpin.onClick.AddListener(PaySpin);
                EnablePay();
                break;
        }
    }

    /// <summary>
    /// Steps the light 15 degrees clockwise every 0.1 seconds instead of turning it smoothly.
    /// Resetting the timer to 0 drops any overshoot, so the rate is at most 150 degrees per second.
    /// </summary>
    void Update()
    {
        if (currentTimer < timer)
        {
            currentTimer += Time.deltaTime;
            return;
        }
        currentTimer = 0;
        lightRotateAnim.Rotate(0f, 0, -15);
    }
    /// <summary>
    /// Detaches the spin handler from customPlayAnim before the object is destroyed.
    /// </summary>
    public override void DestroyDialog()
    {
        customPlayAnim.RemoveListener(StartRotate);
        base.DestroyDialog();
    }
}
