/*
 * A single shared booster that, when used, spends one use and turns on pointerAllStepsShow in the
 * shot controller. It is marked non-repeating and is not offered at level start.
 */
using System;

public class BoosterFullPointer : Booster
{

    private static BoosterFullPointer _instance = new BoosterFullPointer();

    public static BoosterFullPointer instance
    {
        get { return _instance; }
    }

    public BoosterFullPointer()
    {
        if (_instance != null) {
			throw new Exception ("cant create another instance");
		}
		icon = GameConfig.BOOSTER_ICON_FULLPOINTER;
		type = Booster.Type.FULL_POINTER;
		id = ITEM_FULL_POINTER;
		levelNeed = ShopGoods.GetItemById(id).relation_lvl;
		repeat = false;
		chooseOnLevelStart = false;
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
		// This flag lives on shotController, not shotManager, which the other boosters change.
		LevelManager.Instance.shotController.pointerAllStepsShow = true;


    }
}
