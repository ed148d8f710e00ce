/*
 * A single shared booster that, when used, opens the full-board view. Its button is enabled only
 * while the field is away from its main position, and this is rechecked on every MoveField event.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class BoosterFullBoard : Booster
{

    private static BoosterFullBoard _instance = new BoosterFullBoard();

    public static BoosterFullBoard instance
    {
        get { return _instance; }
    }

    public BoosterFullBoard()
    {
        if (_instance != null) {
			throw new Exception ("cant create another instance");
		}
		icon = GameConfig.BOOSTER_ICON_FULLBOARD;
		type = Booster.Type.FULLBOARD;
		id = ITEM_FULLBOARD;
		levelNeed = ShopGoods.GetItemById(id).relation_lvl;
		chooseOnLevelStart = false;
		title = Localization.t("booster_title_" + id);
		hintText = Localization.t("hint_boost_" + id);
		GameEvents.OnLocanizationChanged += new GameEvents.GameEvent(UpdateLocalization);
        // Subscribing UpdateState here makes the button's enabled state follow every field move.
        FieldEvents.MoveField += UpdateState;
        UpdateLocalization();
		
	}

	public void UpdateLocalization()
	{
		title = Localization.t("booster_title_" + id);
		hintText = Localization.t("hint_boost_" + id);
	}

	/// <summary>
	/// UpdateState returns early until the UI item exists, so MoveField events that arrive before
	/// then are ignored.
	/// </summary>
	internal override void UpdateState()
	{
		if (item == null)
		{
			return;
		}
		// A true result means the field is already in its main position, so the button is disabled
		// and its icon greyed. Otherwise both are restored.
		if (GameAreaPlay.Instance.CheckMainPosition())
		{
			item.button.interactable = false;
			DisplayUtils.DesaturateImage(item.boosterIcon);
		}
		else
		{
			item.button.interactable = true;
			DisplayUtils.CancelDesaturateImage(item.boosterIcon);
		}
	}

	public override void activate()
	{
		SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
		if (count <= 0)
		{
			return;
		}
		base.activate();
		count--;
		UpdateCount();
		GameAreaPlay.Instance.ShowFullBoard();
    }
}
