/*
 * Shows a discounted ruby (coins) or booster offer and starts its purchase. InitInfo decides
 * whether an offer is due from the days since install or since the first payment, and
 * CheckTypeOffer stores the chosen tier in currentId. InitCash then builds the offer list from
 * BankGoods on first use, or refreshes the panel on later calls, shows the dialog and switches the
 * music. ClickBuy logs the tap, starts the payment and locks both buy buttons. BuyOffer (given the
 * bought bank entry) or CanselBuy unlocks them again. currentSound carries the interrupted track
 * from InitCash to ClosePopup and BuyOffer.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class OfferPopup : Dialog
{
	/// <summary>
	/// Rebuilt from scratch by InitOffers; GetItem looks entries up by their type, not their ID.
	/// </summary>
	public List<OfferItem> offers = new List<OfferItem>();
	public enum TypeOffer
	{
		Coins,
		Boosters
	}
	/// <summary>
	/// Tier numbers 1 to 6, matched by GetItem against OfferItem.type. Non-payers get
	/// FreeCoins_1..3, while payers get PayCoins_1, PayCoins_2 or FreeCoins_2 through
	/// CheckTypeOffer.
	/// </summary>
	public enum ManagerOffer
	{
		FreeCoins_1 = 1,
		FreeCoins_2,
		FreeCoins_3,
		PayCoins_1 =4,
		PayCoins_2 ,
		PayCoins_3 ,
	}
	private static  OfferPopup _instance;
	public Image popupBG;
	
	public GameObject coinsOffer;
	public GameObject boosterOffer;
    public Text text_old_priceBooster;
    public Text text_new_price;
    public Text text_discont;
    public Image img_title;
	public Button btnBuy;
	public Button btnZone;
    public Text text_count_coins;
    public Text text_count_boosterCoins;
	public GameObject[] boosts;
	/// <summary>
	/// Tells InitCash whether the offers list has been built; it becomes true at the end of
	/// InitOffers.
	/// </summary>
	private bool initOffers = false;
	public bool ShowBank = true;
	public bool ShowLevelLoose = true;
	public bool ShowUnlocker = true;
	public TypeOffer typeOffer = TypeOffer.Coins;
	/// <summary>
	/// Key passed to GetItem; CheckTypeOffer writes it only for coin offers, so booster offers keep
	/// whatever was last chosen.
	/// </summary>
	private int currentId = (int)ManagerOffer.FreeCoins_1;
	private OfferItem currentItem;
	public int countLoose = 0;
	/// <summary>
	/// Reason given to InitInfo, sent as "Reason" with the show, click and buy events.
	/// </summary>
	private string whereOpen;
	/// <summary>
	/// Track that was playing before the offer music, replayed by ClosePopup and BuyOffer.
	/// </summary>
	private SoundEffects currentSound;
	public Sprite icobbBoosterBtn;

	/// <summary>
	/// True only when a paying user is shown a coins offer; BuyOffer then saves BuyPayOffer=1, and
	/// from then on InitInfo refuses coin offers to payers.
	/// </summary>
	bool buyPayOffer = false;
    /// <summary>
    /// Created on first access through Dialog.SetInstance and cleared again by DestroyDialog.
    /// </summary>
    public static OfferPopup Instance
    {
        get
        {
            if (_instance == null)
                Dialog.SetInstance(out _instance);
            return _instance;
        }
    }
	
	public override void Awake()
    {
        _instance = this;
		this.ShowBank = true;
		this.ShowLevelLoose = true;
		this.ShowUnlocker = true;
        // The close button is looked up by path under this dialog before base.Awake runs, and it
        // gets ClosePopup as an extra listener below.
        this.buttonClose = this.transform.Find("Main/buttonClose").GetComponent<Button>();
		base.Awake();
        GameEvents.OnLocanizationChanged += UpdateLocalization;
		buttonClose.onClick.AddListener (ClosePopup);
		// Both the button and the wider tap zone start the same purchase, and ClickBuy locks both.
		btnBuy.onClick.AddListener (ClickBuy);
		btnZone.onClick.AddListener (ClickBuy);
        this.LoadTitle();
    }

    /// <summary>
    /// Loads the title sprite from Resources at "Offer/&lt;system language&gt;"; if no sprite
    /// exists for that language, Resources.Load returns null and the image gets no sprite.
    /// </summary>
    private void LoadTitle()
    {
		
        string sysLang = Localization.GetSystemLanguage();
        this.img_title.sprite = Resources.Load<Sprite>("Offer/" + sysLang);
    }

	/// <summary>
	/// Logs the click to Flurry with the plain level-history count and to DevToDev with count + 1.
	/// It then starts the payment for the current item's ID and disables both buttons so a second
	/// tap cannot start another payment before BuyOffer or CanselBuy re-enables them.
	/// </summary>
	private void ClickBuy()
	{
        SoundControl.playSound(SoundEffects.SOUND_BUY);
		if (typeOffer == TypeOffer.Coins) {
			// Coin packs are labelled by amount, e.g. value 100 at price 1.99 gives
			// "Coins_100_1.99".
			EventAnalysis.flurryController.Events (EventAnalysis._Offer_Click, new string[] {
				"level",
				Main.user.levelsHistory.Count.ToString (),
				"place",
				Globals.gameType.ToString (),
				"type",
				typeOffer.ToString () + "_" + currentItem.value + "_" + currentItem.currentPrice
			});
		} else {
			// Booster packs are labelled by the tier name of the item's type instead of its
			// amount.
			EventAnalysis.flurryController.Events (EventAnalysis._Offer_Click, new string[] {
				"level",
				Main.user.levelsHistory.Count.ToString(),
				"place",
				Globals.gameType.ToString(),
				"type",
				typeOffer.ToString () + "_" +(ManagerOffer)(currentItem.type) + "_" + currentItem.currentPrice
			});
		}

		EventAnalysis.DevToDevEvent(EventAnalysis._Offer_Click, 
			"Level", "i", Main.user.levelsHistory.Count + 1 ,
			"Pack", "s",  typeOffer.ToString() + "_" + currentItem.value + "_" + currentItem.currentPrice,
			"Reason","s", whereOpen);
		Payments.Instance.BuyCoins (currentItem.ID, whereOpen);
		btnBuy.interactable = false;
		btnZone.interactable = false;
    }

    public void UpdateLocalization()
    {
    }

    /// <summary>
    /// Only restores the interrupted music; the close button's other handling comes from the base
    /// dialog.
    /// </summary>
    private void ClosePopup()
    {
        SoundCollection.PlayMusic(currentSound);
    }

    public void InitButton()
    {
    }

    /// <summary>
    /// The first call builds the list, and InitOffers shows the dialog itself. Later calls re-read
    /// the item for currentId and show it.
    /// </summary>
    public void InitCash()
    {
        this.UpdateLocalization();
        if (this.initOffers)
        {
            this.UpdateOffer();
            DialogManager.ShowDialog(this);
        }
        else
        {
            this.InitOffers();
        }
        // Stores the track that was playing so it can be resumed when the popup closes or after a
        // purchase; opened again while it is open, it keeps the one stored.
        if (SoundCollection.lastMusic != (int)SoundEffects.OFFER_OPEN)
            this.currentSound = (SoundEffects)SoundCollection.lastMusic;
        SoundCollection.PlayMusic(SoundEffects.OFFER_OPEN);
		
    }

    private void InitBoosterButton()
    {
		this.InitInfo(TypeOffer.Boosters);
    }

    private void InitCoinsButton()
    {
		this.InitInfo(TypeOffer.Coins);
    }

    /// <summary>
    /// Scales the whole dialog so popupBG fits within 90% of the screen along its tighter side. For
    /// example, a 800x600 background on a 1920x1080 screen gives min(2.4*0.9, 1.8*0.9) = 1.62.
    /// </summary>
    protected override void setScale()
    {
        var main = gameObject.transform.FindChild("Main/popupBG");
        var rTransformMain = main.gameObject.GetComponent<RectTransform>();
        float rTransformWidth = rTransformMain.sizeDelta.x;
        float rTransformHeight = rTransformMain.sizeDelta.y;
        float scaleX = Screen.width / rTransformWidth;
        float scaleY = Screen.height / rTransformHeight;
        float scaleFactor = Mathf.Min(scaleX * 0.9f, scaleY * 0.9f);
        var rTransform = gameObject.GetComponent<RectTransform>();
        rTransform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
    }

	/// <summary>
	/// Fills the panel for currentItem and logs the show events. GetItem must find an item for
	/// currentId, since every later line reads it.
	/// </summary>
	private void UpdateOffer() {
		this.currentItem = this.GetItem(this.currentId);
		if (this.typeOffer == TypeOffer.Coins)
		{
			coinsOffer.SetActive(true);
			boosterOffer.SetActive(false);
			this.text_count_coins.text = this.currentItem.value + Localization.t ("popup_offer_crystal");
			
			EventAnalysis.flurryController.Events (EventAnalysis._Offer_Show, new string[] {
				"level",
				Main.user.levelsHistory.Count.ToString (),
				"place",
				Globals.gameType.ToString (),
				"type",
				typeOffer.ToString () + "_" + currentItem.value + "_" + currentItem.currentPrice
			});

        }
        else
        {
			coinsOffer.SetActive(false);
			boosterOffer.SetActive(true);
			
            this.text_old_priceBooster.text = "$" + this.currentItem.oldPrice;
            this.text_count_boosterCoins.text =  this.currentItem.value.ToString ();
			// Each reward index needs a matching entry in boosts; bank offers carry empty arrays,
			// so this loop does nothing for them.
			for (int i = 0; i < this.currentItem.boosterIdReward.Length; i++) {
				var b = Booster.GetBoosterByType(this.currentItem.boosterIdReward [i]);
				b.SetIcon (this.boosts [i].transform.Find ("ico").GetComponent<Image>());
				this.boosts [i].transform.Find ("textCount").GetComponent<Text> ().text = ("x" + this.currentItem.boosteCount[i]);
			}

			
			EventAnalysis.flurryController.Events (EventAnalysis._Offer_Show, new string[] {
				"level",
				Main.user.levelsHistory.Count.ToString (),
				"place",
				Globals.gameType.ToString (),
				"type",
				typeOffer.ToString () + "_" +(ManagerOffer)(currentItem.type)+ "_" + currentItem.currentPrice
			});
        }

		EventAnalysis.DevToDevEvent(EventAnalysis._Offer_Show, 
			"Level", "i", Main.user.levelsHistory.Count + 1 ,
			"Pack", "s",  typeOffer.ToString() + "_" + currentItem.value + "_" + currentItem.currentPrice,
			"Reason","s",whereOpen);

        this.text_new_price.text = "$" + this.currentItem.currentPrice;
        // The discount is the share of the old price saved, truncated. With fractional prices such
        // as 1.99 against 4.99, 39.87 truncates to 39, giving 61.
        int disc =  100 - (int)(currentItem.currentPrice / currentItem.oldPrice * 100);
        // Rounds to a multiple of 5, rounding up only when the remainder is 3 or 4: 61 becomes 60,
        // and 63 becomes 65.
        disc = 5 * (disc / 5) + ((disc % 5) > 2 ? 5 : 0);
        this.text_discont.text = disc + "% OFF";
    }

	/// <summary>
	/// Copies every bank offer entry into an OfferItem, marks the list as built, fills the panel
	/// and shows the dialog.
	/// </summary>
	private void InitOffers()
	{
		this.offers = new List<OfferItem>();
		List<BankEntity> offerItems = BankGoods.GetOfferItems ();
		for (int i = 0; i < offerItems.Count; i++)
		{
			OfferItem offerItem = new OfferItem();
			offerItem.ID = offerItems[i].id;
			offerItem.oldPrice = offerItems[i].old_cost;
			offerItem.tier = offerItems[i].tier;
			offerItem.type = offerItems[i].type;
			offerItem.currentPrice = offerItems[i].cost;
			offerItem.value = offerItems[i].value;
			// The bank's offers carry no boosters: a booster offer shows its rubies alone.
			offerItem.boosterIdReward = new int[0];
			offerItem.boosteCount = new int[0];
			this.offers.Add(offerItem);

		}
        this.initOffers = true;
        this.UpdateOffer();
		DialogManager.ShowDialog(this);
	}
	/// <summary>
	/// Returns without showing anything when the rules below say no offer is due. The booster
	/// branches never set currentId, so they reuse the last chosen one (the first tier before any).
	/// </summary>
	internal void InitInfo(TypeOffer type, string where_open = "") {
	
	
		typeOffer = type;
		whereOpen = where_open;
		//check buy 4$
		var checkFromBuyFourOffer = (PlayerPrefs.GetInt ("BuyPayOffer", 0) != 0);
		// Paying users are timed from the day of year saved in FirstPay. delta is the absolute
		// difference of day-of-year numbers, e.g. days 40 and 45 give 5.
		if(Main.user.Pays)
		{
			var now = System.DateTime.UtcNow.DayOfYear;
			var first = PlayerPrefs.GetInt("FirstPay");
			var delta = Mathf.Abs (now - first);
			if (type == TypeOffer.Coins)
			{
				// Coin offers to payers stop for good once an offer was bought on this path, and
				// none appears within 2 days of the last payment.
				if (PlayerPrefs.GetInt ("BuyPayOffer", 0) != 0) return;
				if (delta < 2) return;
				CheckTypeOffer(delta, (int)ManagerOffer.PayCoins_1, (int)ManagerOffer.PayCoins_2, (int)ManagerOffer.FreeCoins_2);
				buyPayOffer = true;
			}
			else
			{
				// Payer booster offers skip every day check and go straight to InitCash.
				buyPayOffer = false;
			}
			
		}
		else
		{
			int dayInstall = System.DateTime.UtcNow.DayOfYear;
			int delta = Mathf.Abs(dayInstall - Main.user.DayInstall);
			// For non-payers the two-day wait since install applies to both offer types.
			if (delta < 2) return;
			if (type == TypeOffer.Coins)
			{
				CheckTypeOffer(delta, (int)ManagerOffer.FreeCoins_1, (int)ManagerOffer.FreeCoins_2, (int)ManagerOffer.FreeCoins_3);
				buyPayOffer = false;
			}
			else
			{
				buyPayOffer = false;
			}
		}
		
		InitCash();
	}

	/// <summary>
	/// delta 2 to 4 picks state_1, 5 to 7 picks state_2, and anything else picks state_3. For
	/// example, a non-payer 6 days after install gets FreeCoins_2.
	/// </summary>
	private void CheckTypeOffer(int delta, int state_1, int state_2, int state_3)
	{
		if (delta > 1 && delta < 5)
		{
			this.currentId = state_1;
		}
		else if (delta >= 5 && delta < 8)
		{
			this.currentId = state_2;
        } else {
			this.currentId = state_3;
		}
	}

/// <summary>
/// Logs and credits the bought bank entry itself, not currentItem.
/// </summary>
public void BuyOffer(BankEntity number)
	{
        SoundControl.playSound(SoundEffects.SOUND_BUY);
		EventAnalysis.flurryController.Events (EventAnalysis._Offer_Buy, new string[] {
			"level",
			(Main.user.levelsHistory.Count + 1).ToString(),
			"place",
			Globals.gameType.ToString(),
			"type",
			typeOffer.ToString () + "_" + number.value + "_" + number.cost,
			"install",  Main.user.DateInstall.ToString()
		});

		EventAnalysis.DevToDevEvent(EventAnalysis._Offer_Buy, 
			"Level", "i", Main.user.levelsHistory.Count + 1 ,
			"Pack", "s",  typeOffer.ToString() + "_" + number.value + "_" + number.cost,
			"Reason","s", whereOpen,
			"install", "i" ,Main.user.DateInstall);

		if (this.buyPayOffer)
		{
			PlayerPrefs.SetInt ("BuyPayOffer", 1);
		}

		// Without a login id the rubies are added locally; otherwise the server adds them and the
		// callback overwrites ruby with the returned "coins" balance.
		if (Main.user.lastLoginId == string.Empty)
		{
			Main.user.ruby += number.value;
		}
		else {
		ServerAPI.SaveBalance(res => {
				Main.user.ruby = (int)res ["coins"].n;
			}, number.value);
		}
		// Each purchase restarts the payer clock, and Pays=true moves all later InitInfo calls
		// into the payer branch.
		PlayerPrefs.SetInt ("FirstPay", System.DateTime.UtcNow.DayOfYear);
		Main.user.Pays = true;
		btnBuy.interactable = true;
		btnZone.interactable = true;
		LocalStorage.Save(false);
        SoundCollection.PlayMusic(this.currentSound);
		DialogManager.HideDialog (this);
	}

	/// <summary>
	/// Unlocks the buy buttons that ClickBuy disabled, without crediting anything.
	/// </summary>
	public void CanselBuy()
	{
		btnBuy.interactable = true;
		btnZone.interactable = true;
	}

	/// <summary>
	/// Linear search on OfferItem.type; it returns the first match, or null when no item has that
	/// type.
	/// </summary>
	public OfferItem GetItem(int id)
	{
        foreach (OfferItem offer in this.offers)
        {
            if (offer.type == id)
            {
                return offer;
            }
        }
        return null;
	}

    /// <summary>
    /// Clearing _instance makes the next Instance access create the dialog again.
    /// </summary>
    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        _instance = null;
        base.DestroyDialog();
    }
}
