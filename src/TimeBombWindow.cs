/*
 * Offers a paid rescue when a level is about to be lost. InitInfo stores the caller flags, shows
 * the save-bomb price, fills the task lines for the current level's task type and shows the
 * dialog. Quit gives up the level. Buy first syncs the balance with the server when the user has a
 * login id, then charges through Pay. Awake wires both buttons and subscribes to localization and
 * screen-size events, and DestroyDialog removes those subscriptions again.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class TimeBombWindow : Dialog
{
	private static TimeBombWindow _instance;
	public static TimeBombWindow Instance
	{
		get
		{
			if (_instance == null)
			{
				SetInstance<TimeBombWindow>(out _instance);
			}
			return _instance;
		}
	}

	public Image popupBG;
	private bool fromTimeBomb = false;
	private bool fromExitButton = false;
	public RectTransform rect;
	
	private Text tf_price;
	private Text tf_outOfMoves;
	
	public Text tf_task1;
	public Text tf_task2;
	
	public Button buttonBuy;
	
	public override void Awake()
	{
		_instance = this;
		popupBG = gameObject.transform.FindChild("popupBG").gameObject.GetComponent<Image>();

		buttonBuy = popupBG.transform.Find("btnBuy").GetComponent<Button>();
		// Clearing the listeners before adding them keeps a repeated Awake from attaching the
		// handlers twice.
		popupBG.transform.Find("btnQuit").GetComponent<Button>().onClick.RemoveAllListeners();
		buttonBuy.onClick.RemoveAllListeners();
		popupBG.transform.Find("btnQuit").GetComponent<Button>().onClick.AddListener(OnEndGameHandler);
		buttonBuy.onClick.AddListener(OnBuyHandler);
		tf_price = popupBG.transform.Find("btnBuy/tf_btnPlayPrice").GetComponent<Text>();
		tf_outOfMoves = popupBG.transform.Find("tf_title").GetComponent<Text>();

		base.Awake();

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		GameEvents.OnScreenSizeChanged += ChangeOrient;

		UpdateLocalization();
		ChangeOrient();
	}

	/// <summary>
	/// After the base centering, the inner rect is moved back to a zero anchored position.
	/// </summary>
	protected override void setCenterPos()
	{
		base.setCenterPos();
		rect.anchoredPosition = Vector3.zero;
	}

	public void UpdateLocalization()
	{
		popupBG.transform.Find("btnBuy/tf_btnPlay").GetComponent<Text>().text = Localization.t("button_buy");
		tf_outOfMoves.text = Localization.t("popup_faliled_title");
	}

	/// <summary>
	/// Landscape screens get a 0.9 factor and portrait screens get 1.1.
	/// </summary>
	private void ChangeOrient()
	{
		if (Screen.width > Screen.height)
			Resize(0.9f);
		else
			Resize(1.1f);
	}

	/// <summary>
	/// The whole window is scaled by the smaller of the screen-to-popup ratios times the factor.
	/// For example, an 800x600 popup on a 1600x900 landscape screen gives ratios 2 and 1.5, so the
	/// scale is 1.5 × 0.9 = 1.35.
	/// </summary>
	private void Resize(float factor)
	{
		Transform mainWindowTransform = transform.FindChild("popupBG");
		RectTransform mainWindowCoordinates = mainWindowTransform.gameObject.GetComponent<RectTransform>();
		float _x = mainWindowCoordinates.sizeDelta.x;
		float _y = mainWindowCoordinates.sizeDelta.y;
		float xRatio = Screen.width / _x;
		float yRatio = Screen.height / _y;
		float minScale = Mathf.Min(xRatio * factor, yRatio * factor);

		RectTransform rl = gameObject.GetComponent<RectTransform>();
		rl.localScale = new Vector3(minScale,
			minScale,
			1);
	}

	internal void InitInfo(bool fromExitButton = false, bool fromTimeBomb = false)
	{
		this.fromTimeBomb = fromTimeBomb;
		this.fromExitButton = fromExitButton;

		tf_price.text = ShopGoods.GetItemPrice(Booster.ITEM_SAVE_BOMB).ToString();

		// Score-only tasks hide the second line and leave tf_task1 unchanged. Blocker and collect
		// tasks show the first star score on line one and a task hint on line two. Any other task
		// type leaves both lines as they were.
		switch (Level.Instance.current.taskType)
		{
		case TaskManager.Type.REACH_SCORE:
			tf_task2.gameObject.SetActive(false);
			break;
		case TaskManager.Type.REACH_SCORE_TIME:
			tf_task2.gameObject.SetActive(false);
			break;
		case TaskManager.Type.BLOW_ALL_GLASSES:
			tf_task1.text = Localization.t("level_start_task_score", Level.Instance.current.scoresStars[0] );
			tf_task2.gameObject.SetActive (true);
			tf_task2.text =  Localization.t("level_start_task_blockers");

			break;
		case TaskManager.Type.COLLECT_ITEMS:
			tf_task1.text = Localization.t("level_start_task_score", Level.Instance.current.scoresStars[0] );
			tf_task2.gameObject.SetActive (true);
			tf_task2.text =  Localization.t("level_start_task_ingradients");

			break;

		}

		DialogManager.ShowDialog(this);
	}



	private void OnEndGameHandler()
	{
		SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
		// The level is given up with the NoBalls failure type, and endGameInitialized is set
		// before the dialog hides.
		TaskManager.OnGiveUp(LevelFailedType.NoBalls);

        Globals.endGameInitialized = true;
        DialogManager.HideDialog(this);
    }

	private void OnBuyHandler()
	{
		SoundCollection.PlaySound(SoundEffects.CLICK_BTN);

        // With a login id, the server's coin count is written into ruby before Pay(true) runs;
        // without one, Pay works on local values only.
        if (Main.user.lastLoginId != string.Empty)
            ServerAPI.SyncCoin((JSONObject json) => { 
                Main.user.ruby = (int)json["coins"].n;
                Pay(true);
            });
        else
            Pay(false);
    }
    /// <summary>
    /// Nothing happens when coins are below the price. Otherwise the buy button is disabled until
    /// OnBoosterBought or OnBuyFail re-enables it. The charge goes to the server as -price, with
    /// ruby updated from the reply, or comes off the local coins. EndLevel is then raised by one,
    /// but never past 3.
    /// </summary>
    private void Pay(bool server)
    {
        int price = ShopGoods.GetItemPrice(Booster.ITEM_SAVE_BOMB);
        if (Main.user.coins >= price)
        {
            buttonBuy.interactable = false;

            if(server)
                ServerAPI.SaveBalance(delegate (JSONObject obj) {
                    Main.user.ruby = (int)obj["coins"].n;
                }, -price);
            else
                Main.user.coins -= price;

            OnBoosterBought();
            if (Globals.EndLevel < 3)
                Globals.EndLevel += 1;
        }
    }

	public void OnBuyFail()
	{
		buttonBuy.interactable = true;
	}

	/// <summary>
	/// Purchase success: it restores the buy button, lets play and the pointer resume, and hides
	/// the dialog.
	/// </summary>
	public void OnBoosterBought()
	{
		buttonBuy.interactable = true;
		LevelManager.Instance.allowPlay = true;
		PointerController.Instance.allowShow = true;

        DialogManager.HideDialog(this);
	}

	/// <summary>
	/// Every show starts with the buy button enabled again.
	/// </summary>
	public override void Show()
	{
		base.Show();
		buttonBuy.interactable = true;
	}

	public override void DestroyDialog()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
		GameEvents.OnScreenSizeChanged -= ChangeOrient;
		// Clearing the instance makes the next Instance access create a new window through
		// SetInstance.
		_instance = null;
		base.DestroyDialog();
	}	
}
