/*
 * A single shared booster that, when used, puts a rainbow ball first in the shot queue. Once its
 * last use is spent, it hides its own UI item.
 */
using System;

public class BoosterRainbow : Booster
{
    private static BoosterRainbow _instance = new BoosterRainbow();

    public static BoosterRainbow instance
    {
        get { return _instance; }
    }

    public BoosterRainbow()
    {
        if (_instance != null) {
			throw new Exception ("cant create another instance");
		}
		icon = GameConfig.BOOSTER_ICON_RAINBOW;
		type = Booster.Type.RAINBOWBALL;
		id = ITEM_RAINBOW;
		levelNeed = ShopGoods.GetItemById(id).relation_lvl;
		chooseOnLevelStart = true;
		isBubble = true;
		title = Localization.t("booster_title_" + id);
		hintText = Localization.t("hint_boost_" + id);
		GameEvents.OnLocanizationChanged += new GameEvents.GameEvent(UpdateLocalization);
		UpdateLocalization();
        // Only this booster sets star in its constructor, here to 130.
        star = 130;
	}

	public void UpdateLocalization()
	{
		title = Localization.t("booster_title_" + id);
		hintText = Localization.t("hint_boost_" + id);
	}

    public override void activate()
    {
        SoundCollection.PlaySound(SoundEffects.SPECIAL_ACTIV);
        if (count <= 0)
		{
			return;
		}
		base.activate();
		count--;
		UpdateCount();
		// Puts the rainbow ball at the front of the shot queue.
		LevelManager.Instance.shotManager.AddFirstBubble((int)BubbleSpec.RAINBOW);
        // Once the last use is spent, the item's game object is hidden, while the other boosters
        // leave theirs shown at zero.
        if (count == 0)
        {
            item.gameObject.SetActive(false);
        }
	}
}
