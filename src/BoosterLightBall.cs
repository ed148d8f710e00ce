/*
 * A single shared booster that, when it has uses left, spends one, shows the "use" achievement and
 * puts a light ball first in the shot queue. It is offered at level start and flagged as a bubble
 * booster, with no level types excluded.
 */
using System;

public class BoosterLightBall : Booster
{
    private static BoosterLightBall _instance = new BoosterLightBall();

    public static BoosterLightBall instance
    {
        get { return _instance; }
    }

    public BoosterLightBall()
    {
        if (_instance != null) {
			throw new Exception ("cant create another instance");
		}
		icon = GameConfig.BOOSTER_ICON_LIGHTBALL;
		type = Booster.Type.LIGHTBALL;
		id = ITEM_LIGHTBALL;
		levelNeed = ShopGoods.GetItemById(id).relation_lvl;
		chooseOnLevelStart = true;
		isBubble = true;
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
		// The sound plays before the count check, even when no uses remain.
		SoundCollection.PlaySound(SoundEffects.LIGHT_ACTIV);
		if (count <= 0)
		{
			return;
		}
		base.activate();
		count--;
		UpdateCount();
		GPAchievement.Instance.ShowAchievement("use" + id);
		// Puts the light ball at the front of the shot queue.
		LevelManager.Instance.shotManager.AddFirstBubble((int)BubbleSpec.LIGHTBALL);
		
    }
}
