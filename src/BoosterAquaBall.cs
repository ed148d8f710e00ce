/*
 * A single aqua ball booster, set up from the game config and shop data, keeps its texts in the
 * current language, and on activation spends one charge and puts an aqua ball first in the shot
 * queue.
 */
using System;

public class BoosterAquaBall : Booster
{

    private static BoosterAquaBall _instance = new BoosterAquaBall();

    public static BoosterAquaBall instance
    {
        get { return _instance; }
    }

    public BoosterAquaBall()
    {
        // The static field creates the one instance, so any later construction throws.
        if (_instance != null) {
			throw new Exception ("cant create another instance");
		}
		icon = GameConfig.BOOSTER_ICON_AQUABALL;
		type = Booster.Type.AQUABALL;
		id = ITEM_AQUABALL;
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
		SoundCollection.PlaySound(SoundEffects.SPECIAL_ACTIV);
		// The sound plays before this check, so it also sounds when no charges are left.
		if (count <= 0)
		{
			return;
		}
		base.activate();
		count--;
		UpdateCount();
		GPAchievement.Instance.ShowAchievement("use" + id);
		// Puts the aqua ball at the front of the shot queue.
		LevelManager.Instance.shotManager.AddFirstBubble((int)BubbleSpec.AQUABALL);
    }
}
