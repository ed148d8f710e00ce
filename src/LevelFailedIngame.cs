/*
 * Runs the mid-level "failed" offer, set up by InitInfo for one of three LevelFailedType reasons.
 * The reason selects the icon, title, ad button and an optional free booster. The price grows with
 * Globals.EndLevel. Buying spends rubies, syncing with the server first for logged-in users, and
 * OnBoosterBought then adds 10 bubbles or resumes play. A watched ad adds 2 bubbles, and exit
 * reports giving up. Awake subscribes to the localization and pay-change events, and DestroyDialog
 * removes both.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class LevelFailedIngame : Dialog {
		
	private static LevelFailedIngame _instance;
	public Image popupBG;

	public RectTransform rect;

	public Text tf_price;
	public Text tf_buy;
	public Text tf_desc;
    public Text tf_endgame;
	public Text tf_title;
    public Text tf_count_bubbles;
    public Text tf_get_boosters;
    public Text tf_free_boosters;
    public Button buttonBuy;
    public Button buttonExit;
    public GameObject go_FreeBoost;
    public Image IconBoost;
    public Text tf_iconDesr;
    public Text tf_FreeDesciption;
    public Booster freeBooster;

    /// <summary>
    /// Both arrays are indexed by (int)LevelFailedType, so each needs an entry for every type.
    /// </summary>
    public Sprite[] typeWindowsIco;
    public Vector2[] sizeIcons;
    public Image mainIco;
    public Button buttonAds;
    /// <summary>
    /// RectTransforms of the exit and ads buttons, cached at the end of Awake.
    /// </summary>
    RectTransform temp_Btn_Exit, temp_Btn_ads;
    LevelFailedType currentType;

    /// <summary>
    /// Exit button positions: centered when the ad button is hidden, on the right when it is shown.
    /// </summary>
    Vector3 centr_pos = new Vector3(-6, -85),
            right_pos = new Vector3(319, -92);
	
	public static LevelFailedIngame Instance {
		get {
			if(_instance == null) {
				SetInstance<LevelFailedIngame> (out _instance);
			}			
			return _instance;
		}
	}

    public override void Awake() {
        _instance = this;
        popupBG = gameObject.transform.FindChild("Main/popupBG").gameObject.GetComponent<Image>();
		// Clearing listeners first keeps OnBuyHandler from being added twice if Awake runs again.
		buttonBuy.onClick.RemoveAllListeners ();
        buttonBuy.onClick.AddListener(OnBuyHandler);
        buttonExit.onClick.AddListener(OnEndGameHandler);
        buttonAds.onClick.AddListener(ClickAds);

		base.Awake ();

        GameEvents.OnLocanizationChanged += UpdateLocalization;
        GameEvents.ChangePay += DesableFreeAds;

        UpdateLocalization();

        temp_Btn_Exit = buttonExit.GetComponent<RectTransform>();
        temp_Btn_ads = buttonAds.GetComponent<RectTransform>();

    }

    /// <summary>
    /// The button stays disabled until Reward or AdsFail re-enables it, which blocks repeated taps.
    /// The fraction is 1 minus the remaining count over the total: with a total of 5 and 2 stored,
    /// it is 1-0.4=0.6.
    /// </summary>
    void ClickAds() {
        buttonAds.interactable = false;
        VideoAdsManager.Instance.ShowVideo("movies_ads", FreeEditionConfig.COUNT_MOVIES_REVIEW, Reward, AdsFail, 1- (float)PlayerPrefs.GetInt("movies_ads", FreeEditionConfig.COUNT_MOVIES_REVIEW)/FreeEditionConfig.COUNT_MOVIES_REVIEW,TypeAds.MediaBrix, AdsConfig.REWARD_MOVES);
    }
    void AdsFail() {
        buttonAds.interactable = true;
    }

    /// <summary>
    /// Grants 2 bubbles. EndLevelAds counts rewards up to 5. CheckForNoBubbles runs before the
    /// dialog hides.
    /// </summary>
    void Reward(){
        buttonAds.interactable = true;
        EventAnalysis.AdsAnalytics("Add Moves", ((TypeAds)VideoAdsManager.Instance.currentAds).ToString());

        LevelManager.Instance.shotManager.AddBubbles(2, true);
        if (Globals.EndLevelAds < 5)
            Globals.EndLevelAds++;

        EventAnalysis.DevToDevEvent(EventAnalysis._PlayOn, new object[]{"Level", "i", Level.Instance.current.id,
            "AddMoves", "s", "Free", "Cost", "i", 0,
            "Number", "i", Globals.EndLevelAds,  "Reason", "s", currentType.ToString()});

        StartCoroutine(LevelManager.Instance.shotManager.CheckForNoBubbles());

        DialogManager.HideDialog(this);
    }

	/// <summary>
	/// Also the ChangePay handler, so a change in pay status hides the ad button and recenters
	/// exit.
	/// </summary>
	void DesableFreeAds() {
        temp_Btn_Exit.anchoredPosition = centr_pos;
        buttonAds.gameObject.SetActive(false);
	}

	public void UpdateLocalization () {
		tf_buy.text = Localization.t("level_failed_ingame_btnPlay");
        tf_endgame.text = Localization.t("level_failed_ingame_btnQuit");
        tf_desc.text= Localization.t("level_failed_descr");
        tf_get_boosters.text = Localization.t("booster_get_level_lose");
        tf_free_boosters.text = Localization.t("free_module_moves");
    }
	
	
	/// <summary>
	/// Falls back to a direct "popupBG" child when "Main/popupBG" is missing. With scale 1, popup
	/// 600x400 and screen height 1080: x=300, y=-540+200=-340, so the anchored position is
	/// (-300,-340). The height uses scaleX, which equals scaleY after setScale.
	/// </summary>
	protected override void setCenterPos () {
		RectTransform _r = gameObject.GetComponent<RectTransform>();
		_r.position = new Vector3(0f, 0f, 0f);
		float scaleX=_r.localScale.x;
		float scaleY=_r.localScale.y;
		Transform bg = gameObject.transform.FindChild("Main/popupBG");
		if (bg == null)
			bg = gameObject.transform.FindChild("popupBG");
		
		RectTransform _popupBG = bg.gameObject.GetComponent<RectTransform>();
	
		int x, y;
		x = (int)(_popupBG.sizeDelta.x/2f * scaleX );
        y = (int)(- Screen.height/2  + _popupBG.sizeDelta.y*scaleX/2f);
        _r.anchoredPosition = new Vector3(-x, y, 0f);
	}
	
	/// <summary>
	/// Fits the popup into 90% of the screen. For example, screen 1080x1920 and popup 600x800 give
	/// scaleX 1.8 and scaleY 2.4, so the scale is 1.62.
	/// </summary>
	protected override void setScale () {
		Transform bg = gameObject.transform.FindChild("Main/popupBG");
		if (bg == null)
			bg = gameObject.transform.FindChild("popupBG");
		RectTransform _popupBG = bg.gameObject.GetComponent<RectTransform>();
		float w = _popupBG.sizeDelta.x;
		float h = _popupBG.sizeDelta.y;
		float scaleX = Screen.width / w;
		float scaleY = Screen.height / h;				
		float scale = Mathf.Min(scaleX * 0.9f, scaleY * 0.9f);				
		RectTransform _r = gameObject.GetComponent<RectTransform>();
		_r.localScale = new Vector3(scale, scale, 1f);
	}

    internal void InitInfo(LevelFailedType type) {
        // Re-enabled in case a previous ad request left it disabled.
        buttonAds.interactable = true;
        currentType = type;
        mainIco.sprite = typeWindowsIco[(int)type];
        mainIco.GetComponent<RectTransform>().sizeDelta = sizeIcons[(int)type];
        switch (type) {
            case LevelFailedType.NoBalls:
                // The ad offer needs a non-paying user, configured prizes, an ad count that has
                // not reached the add-moves limit, and permission to show ads. Its animator starts
                // 0.75 s after the button appears.
                if (!Main.user.Pays && FreeEditionConfig.COUNT_PRIZE > 0 && Globals.EndLevelAds != FreeEditionConfig.COUNT_ADD_MOVES && AdsConfig.CanShow){
                    buttonAds.gameObject.SetActive(true);
                    buttonAds.GetComponent<Animator>().enabled = false;
                    SimpleTimer.SetTimeout(() => { Animator a = buttonAds.GetComponent<Animator>(); a.enabled = true; }, 0.75f);
                    buttonExit.GetComponent<RectTransform>().anchoredPosition = right_pos;
                }
                else {
                    DesableFreeAds();
                }
                // After the first purchase (EndLevel above 1), the out-of-moves case offers a
                // light-ball booster.
                if (Globals.EndLevel > 1){					
                    freeBooster = BoosterLightBall.instance;
                }
                else {
                    freeBooster = null;
                }
                tf_count_bubbles.enabled = true;
                tf_title.text = Localization.t("level_failed_ingame_outOfMoves");
                break;
            case LevelFailedType.Explosion:
                DesableFreeAds();
                tf_count_bubbles.enabled = false;
                freeBooster = null;
                tf_title.text = Localization.t("level_failed_ingame_exBomb");
                break;
            case LevelFailedType.TouchDeath:
                DesableFreeAds();
                tf_count_bubbles.enabled = false;
                // TouchDeath offers a rainbow booster before any purchase and a light-ball booster
                // afterwards.
                if (Globals.EndLevel == 1) {
                    freeBooster = BoosterRainbow.instance;
                }
                else {
                    freeBooster = BoosterLightBall.instance;
                }
                tf_title.text = Localization.t("level_failed_ingame_touchDeath");
                break;
        }

        // Shown only if the booster's level and star needs are met: a levelNeed of 5 requires at
        // least 6 history entries.
        if(freeBooster!=null && freeBooster.levelNeed <= (Main.user.levelsHistory.Count)-1
            && freeBooster.star <= Main.user.Stars)
        {
            go_FreeBoost.SetActive(true);

            freeBooster.SetIcon(IconBoost);

        }
        else
        {
            go_FreeBoost.SetActive(false);
        }

        EventAnalysis.flurryController.Events(EventAnalysis._PreLoose,new string[] { "reason", type.ToString(),
            "level",Level.Instance.current.id.ToString()});

        // The price is base + 10*(EndLevel-1), so EndLevel 1 gives the base price and 3 gives
        // base+20. Pay uses the same formula.
        tf_price.text = (ShopGoods.GetItemPrice(Booster.ITEM_PROGRESSIV_ACTION) + 10 * Globals.EndLevel - 10).ToString();

		DialogManager.ShowDialog(this);			
	}

    /// <summary>
    /// Reports the give-up reason and sets the end-game flag before hiding.
    /// </summary>
    private void OnEndGameHandler() {

		SoundCollection.PlaySound (SoundEffects.CLICK_BTN);
        TaskManager.OnGiveUp(currentType);

        Globals.endGameInitialized = true;
		DialogManager.HideDialog(this);			
	}

    private void OnBuyHandler() {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);

		// Logged in: coins are synced from the server first, Pay runs on the synced balance, and
		// SaveBalance with a zero delta follows a successful purchase. Offline: Pay runs locally.
		// The button is then left non-interactable until Show restores it.
		if (Main.user.lastLoginId != string.Empty) {
			ServerAPI.SyncCoin(score => {				
				Main.user.ruby = (int)score["coins"].n;
				if(Pay()) {
					ServerAPI.SaveBalance(score1 => {											
					}, 0);	
				}							
			});
		} else {
			Pay();
		}
        buttonBuy.interactable = false;
	}
	
	/// <summary>
	/// Deducts the price and starts OnBoosterBought. EndLevel stops at 3, so the price stops rising
	/// at base+20. The analytics "Number" is EndLevelBuys+1, taken before the increment. Without
	/// enough rubies the bank opens and false is returned.
	/// </summary>
	private bool Pay() {
		int price = ShopGoods.GetItemPrice(Booster.ITEM_PROGRESSIV_ACTION)+10 * Globals.EndLevel - 10;
		if (Main.user.ruby>=price) {
			Main.user.ruby -= price;
            buttonBuy.interactable = false;
			StartCoroutine(OnBoosterBought());
			if (Globals.EndLevel < 3)
				Globals.EndLevel++;
			EventAnalysis.AdsInAppPurchase("ExtraBubbles", "FailLevel", 1, price, "Ruby");

			EventAnalysis.flurryController.Events(EventAnalysis._PlayOn,new string[] {"Level", Level.Instance.current.id.ToString(),
				"AddMoves", "ExtraBubbles",
                "Cost", price.ToString(),"Number", (Globals.EndLevelBuys+1).ToString(), "Reason", currentType.ToString()});

            EventAnalysis.DevToDevEvent(EventAnalysis._PlayOn, new object[]{"Level", "i", Level.Instance.current.id,
                "AddMoves", "s", "ExtraBubbles",
                "Cost", "i", price,"Number", "i", Globals.EndLevelBuys+1, "Reason", "s", currentType.ToString()});

            buttonBuy.interactable = true;
            Globals.EndLevelBuys ++;
        return true;
		}
        buttonBuy.interactable = true;
		Bank.Instance.InitInfo(TypeBank.Rubys, EventAnalysis.EXTRA_MOVES_BUTTON);
        return false;
	}
	
	public void OnBuyFail () {
        buttonBuy.interactable = true;
    }
	
	
	/// <summary>
	/// Waits one frame. For NoBalls it adds 10 bubbles and rechecks them; for other reasons it
	/// re-enables play and the pointer. The free booster is granted only if its panel is visible.
	/// </summary>
	public IEnumerator OnBoosterBought() {
		yield return null;

        if (currentType == LevelFailedType.NoBalls) {
            LevelManager.Instance.shotManager.AddBubbles(10, true);
            StartCoroutine(LevelManager.Instance.shotManager.CheckForNoBubbles());
        } else {
            LevelManager.Instance.allowPlay = true;
            PointerController.Instance.allowShow = true;

        }

		if (go_FreeBoost.activeInHierarchy)		{
			freeBooster.item.EnableBooster();
			freeBooster.count++;
			freeBooster.UpdateCount();
		}

        DialogManager.HideDialog(this);

    }

    /// <summary>
    /// Each showing makes the buy button usable again.
    /// </summary>
    public override void Show()
    {
        base.Show();
        buttonBuy.interactable = true;
    }

	/// <summary>
	/// Removes both event handlers and clears the singleton so Instance can recreate the dialog.
	/// </summary>
	public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        GameEvents.ChangePay -= DesableFreeAds;

        _instance = null;
        base.DestroyDialog();        
    }
}
