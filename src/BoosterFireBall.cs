/*
 * A single shared booster that, when it has uses left, spends one, shows the "use" achievement and
 * puts a fire ball first in the shot queue. It is offered at level start, flagged as a bubble
 * booster and disabled on REACH_SCORE_TIME levels.
 */
using System;
using System.Collections.Generic;

public class BoosterFireBall : Booster
{

    private static BoosterFireBall _instance = new BoosterFireBall();

    public static BoosterFireBall instance
    {
        get { return _instance; }
    }

    public BoosterFireBall()
    {
        if (_instance != null) {
			throw new Exception ("cant create another instance");
		}
		icon = GameConfig.BOOSTER_ICON_FIREBALL;
		type = Booster.Type.FIREBALL;
		id = ITEM_FIREBALL;
		levelNeed = ShopGoods.GetItemById(id).relation_lvl;
		chooseOnLevelStart = true;
		isBubble = true;
		title = Localization.t("booster_title_" + id);
		hintText = Localization.t("hint_boost_" + id);
		GameEvents.OnLocanizationChanged += new GameEvents.GameEvent(UpdateLocalization);
		UpdateLocalization();
		// Only levels whose task type is REACH_SCORE_TIME turn this booster off.
		disabledOnLevels = new List<TaskManager.Type> { TaskManager.Type.REACH_SCORE_TIME };
	}

	public void UpdateLocalization()
	{
		title = Localization.t("booster_title_" + id);
		hintText = Localization.t("hint_boost_" + id);
	}

	public override void activate()
	{
		// The activation sound plays before the count check, so it is heard even when no uses
		// remain.
		SoundCollection.PlaySound(SoundEffects.FIRE_ACTIV);
		if (count <= 0)
		{
			return;
		}
		base.activate();
		count--;
		UpdateCount();
		// The achievement key is "use" followed by this booster's item id.
		GPAchievement.Instance.ShowAchievement("use" + id);
		// Puts the fire ball at the front of the shot queue.
		LevelManager.Instance.shotManager.AddFirstBubble((int)BubbleSpec.FIREBALL);
    }
}
