// What the shop's part of the game needs of the scene and its prefabs: the data files that the bank,
// the wheel, the star chests and the treasures read; the bank's two tabs with their pack rows; the
// Free captions on the video buttons; the shop's three rows; the wheel the scene holds, with its
// eight slots and the clip that starts it turning; the daily bonus rows, each with its Get caption
// on its button; the star-chest dialog the scene holds (it follows the stars from the start); the
// map's treasure chests; and the status bar's shop button.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	public const int Treasures = 5;

	static partial void SetUpShop(GameObject canvas, GameObject level)
	{
		// The bank: each tab holds its container of pack rows; the rows and the lines between them
		// are prefabs of their own.
		Bank bank = Resources.Load<GameObject>("Prefabs/Bank").GetComponent<Bank>();
		bank.jsonDataCoins = Data("Data/bank_coins.json");
		bank.ContCoins = Make("ContCoins", bank.transform);
		bank.itemsContainerCoins = Make("itemsContainerCoins", bank.ContCoins.transform).AddComponent<Image>();
		bank.ContRuby = Make("ContRuby", bank.transform);
		bank.itemsContainerRubys = Make("itemsContainerRubys", bank.ContRuby.transform).AddComponent<Image>();
		bank.parentRazdel = bank.itemsContainerRubys.rectTransform;
		bank.paysLenta = Make("paysLenta", bank.transform);
		bank.tf_pays_title = Make("tf_pays_title", bank.paysLenta.transform).AddComponent<Text>();
		bank.tf_pays_decr = Make("tf_pays_decr", bank.paysLenta.transform).AddComponent<Text>();
		bank.bankItem = Resources.Load<GameObject>("Prefabs/BankItem");
		bank.razdel = Resources.Load<GameObject>("Prefabs/BankRazdel");

		// The video buttons of the bank, the booster offer and the lives dialog hold their Free
		// captions, so that they hide with them once the player pays.
		bank.VideoButton = Make("VideoButton", bank.transform).AddComponent<Button>();
		bank.tf_freebutton = Make("tf_freebutton", bank.VideoButton.transform).AddComponent<Text>();
		BoosterOffer boosterOffer = Resources.Load<GameObject>("Prefabs/BoosterOffer").GetComponent<BoosterOffer>();
		boosterOffer.buttonAds = Make("buttonAds", boosterOffer.transform).AddComponent<Button>();
		boosterOffer.tf_free = Make("tf_free", boosterOffer.buttonAds.transform).AddComponent<Text>();
		GetMoreLives lives = Resources.Load<GameObject>("Prefabs/GetMoreLives").GetComponent<GetMoreLives>();
		lives.buttonAds = Make("buttonAds", lives.transform).AddComponent<Button>();
		lives.tf_free = Make("tf_free", lives.buttonAds.transform).AddComponent<Text>();

		// The offer: its coins and boosters panels hold their own texts.
		OfferPopup offer = Resources.Load<GameObject>("Prefabs/OfferPopup").GetComponent<OfferPopup>();
		offer.coinsOffer = Make("coinsOffer", offer.transform);
		offer.text_count_coins = Make("text_count_coins", offer.coinsOffer.transform).AddComponent<Text>();
		offer.boosterOffer = Make("boosterOffer", offer.transform);
		offer.text_old_priceBooster = Make("text_old_priceBooster", offer.boosterOffer.transform).AddComponent<Text>();
		offer.text_count_boosterCoins = Make("text_count_boosterCoins", offer.boosterOffer.transform).AddComponent<Text>();

		// The shop's three rows, each with three booster slots and their counters.
		Shop shop = Resources.Load<GameObject>("Prefabs/Shop").GetComponent<Shop>();
		shop.popupBG = Make("popupBG", shop.transform).AddComponent<Image>();
		for (int i = 1; i <= 3; i++)
		{
			ShopItem row = Make("item" + i, shop.popupBG.transform).AddComponent<ShopItem>();
			row.boosterIcons = new Image[3];
			row.Counters = new Text[3];
			for (int b = 0; b < 3; b++)
			{
				row.boosterIcons[b] = Make("booster" + (b + 1), row.transform).AddComponent<Image>();
				row.Counters[b] = Make("counter", row.boosterIcons[b].transform).AddComponent<Text>();
			}
		}
		StatusBar statusBar = canvas.transform.Find("StatusBar").GetComponent<StatusBar>();
		Make("buttonShop", statusBar.transform).AddComponent<Button>().onClick.AddListener(statusBar.ShowShop);

		// The wheel is in the scene, so that it follows the first win of level 1 from the start: its
		// prizes, two icons (coins, rubies), eight slots on the turning wheel, and the buggie whose
		// spin clip ends by calling the wheel's CustomButton (an animation event).
		DailyWheel wheel = Make("DailyWheel", canvas.transform).AddComponent<DailyWheel>();
		wheel.configGifts = Data("Data/wheel.json");
		wheel.all_icons = Sprites("wheelIcon", 2);
		wheel.mainWheel = Make("mainWheel", wheel.transform).GetComponent<RectTransform>();
		wheel.wheelItems = new WheelItem[8];
		for (int i = 0; i < wheel.wheelItems.Length; i++)
			wheel.wheelItems[i] = Make("wheelItem" + (i + 1), wheel.mainWheel).AddComponent<WheelItem>();
		GameObject buggie = Make("buggie", wheel.transform);
		wheel.buggieAnimator = buggie.AddComponent<Animator>();
		wheel.customPlayAnim = buggie.AddComponent<CustomButton>();
		ClipEvent spinClip = buggie.AddComponent<ClipEvent>();
		spinClip.state = "buggieStartRotate";
		spinClip.message = "OnMouseDown";

		// The daily bonus: a row a day, each with its ticked and unticked marks and its Get caption
		// on its button.
		DailyBonus bonus = Resources.Load<GameObject>("Prefabs/DailyBonus").GetComponent<DailyBonus>();
		Transform days = Make("days", Make("Main", bonus.transform).transform).transform;
		for (int i = 1; i <= 7; i++)
		{
			DailyItem day = Make("day_" + i, days).AddComponent<DailyItem>();
			day.checkUnCheck = Sprites("check", 2);
			day.btn_get = Make("btn_get", day.transform).AddComponent<Button>();
			day.tf_get = Make("tf_get", day.btn_get.transform).AddComponent<Text>();
		}

		Resources.Load<GameObject>("Prefabs/TreasureWindow").GetComponent<TreasureWindow>().configJson = Data("Data/treasure.json");

		// The star chests' dialog is in the scene, so that it follows the stars from the start.
		GameObject rewardedGO = Make("RewardedWindow", canvas.transform);
		RewardedWindow rewarded = rewardedGO.AddComponent<RewardedWindow>();
		rewarded.RewardInfo = Data("Data/star_rewards.json");
		rewarded.Icons = Sprites("rewardIcon", 2);

		// The treasure chests on the map, beside the level chip of each chest's level.
		Map map = canvas.transform.Find("Map").GetComponent<Map>();
		JSONObject treasures = new JSONObject(Data("Data/treasure.json").ToString());
		for (int i = 1; i <= Treasures; i++)
		{
			GameObject chest = Make("treasure_" + i, map.levelChips);
			Transform chip = map.levelChips.Find("levelChip_" + (int)treasures.list[i - 1]["lvl"].n);
			chest.transform.localPosition = chip.localPosition + new Vector3(2f, 0f, 0f);
			chest.AddComponent<TreasureController>().ID = i;
		}
	}
}

/// <summary>
/// An animation clip's event: when the Animator on this object plays the state, the clip runs to its
/// end, calls the method on this object and the Animator goes back to its idle state.
/// </summary>
public class ClipEvent : MonoBehaviour
{
	public string state;
	public string message;

	void Update()
	{
		Animator animator = GetComponent<Animator>();
		if (animator.PlayedState != state)
			return;
		animator.Play("Idle");
		SendMessage(message);
	}
}
