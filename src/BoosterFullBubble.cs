/*
 * A single shared booster that, when used, spends one use and switches on ActivateAllBubbles in
 * the shot manager. It is not offered at level start and is marked non-repeating.
 */
using System;

public class BoosterFullBubble : Booster
{

    private static BoosterFullBubble _instance = new BoosterFullBubble();

    public static BoosterFullBubble instance
    {
        get { return _instance; }
    }

    public BoosterFullBubble()
    {
        if (_instance != null) {
			throw new Exception ("cant create another instance");
		}
		icon = GameConfig.BOOSTER_ICON_FULLBUBBLE;
		type = Booster.Type.THREE_BUBBLE;
		id = ITEM_THREE_BUBBLE;
		levelNeed = ShopGoods.GetItemById(id).relation_lvl;
		chooseOnLevelStart = false;
		// Only this booster and BoosterFullPointer set repeat to false. The other boosters here
		// keep the Booster value.
		repeat = false;
		title = Localization.t("booster_title_" + id);
		hintText = Localization.t("hint_boost_" + id);
		GameEvents.OnLocanizationChanged += new GameEvents.GameEvent(UpdateLocalization);
		UpdateLocalization();
		
	}

	public void UpdateLocalization()
	{
		title = Localization.t("booster_title_" + id);
		hintText = Localization.t("hint_boost_" + id);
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
		// This code only sets the flag to true. Nothing here sets it back.
		LevelManager.Instance.shotManager.ActivateAllBubbles = true;
    }
}
