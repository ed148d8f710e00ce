/*
 * A single shared booster that, when used, turns every bomb bubble on the field into a stone and
 * keeps a running bomb count. FindBomb rebuilds the count after each field load. activate then
 * takes one off for each bomb it converts. Every write through the CountBomb setter is followed by
 * UpdateState. The constructor runs once, from the static initializer, and any later construction
 * throws.
 */
using System;
using System.Collections.Generic;

public class BoosterDeleteBomb : Booster
{

    /// <summary>
    /// The static initializer runs the constructor while _instance is still null, so the guard
    /// below lets this first construction through.
    /// </summary>
    private static BoosterDeleteBomb _instance = new BoosterDeleteBomb();

    public static int CountBomb
    {
        get
        {
            return _instance._countBubble;
        }
        set
        {
            _instance._countBubble = value;
			_instance.UpdateState();
        }
    }

    public static BoosterDeleteBomb instance
    {
        get { return _instance; }
    }

    public BoosterDeleteBomb()
    {
        // Once _instance is set, any further `new BoosterDeleteBomb()` reaches this throw.
        if (_instance != null) {
			throw new Exception ("cant create another instance");
		}
		icon = GameConfig.BOOSTER_ICON_DELETE_BOMB;
		type = Booster.Type.DELETE_BOMB;
		id = ITEM_DELETE_BOMB;
		levelNeed = ShopGoods.GetItemById(id).relation_lvl;
		chooseOnLevelStart = false;
		title = Localization.t("booster_title_" + id);
		hintText = Localization.t("hint_boost_" + id);
		GameEvents.OnLocanizationChanged += new GameEvents.GameEvent(UpdateLocalization);
		UpdateLocalization();
        _countBubble = 0;
        // Hooking FindBomb to FinishLoad rebuilds the bomb count from scratch after every field
        // load.
        FieldEvents.FinishLoad += FindBomb;
    }

	public void UpdateLocalization()
	{
		title = Localization.t("booster_title_" + id);
		hintText = Localization.t("hint_boost_" + id);
	}

	public override void activate()
	{
		SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
		// With no uses left, only the click sound plays and nothing else changes.
		if (count <= 0)
		{
			return;
		}
		base.activate();
		count--;
		UpdateCount();
        foreach (KeyValuePair<int, BubbleController> bubble in GameAreaPlay.Instance.bubblesArray)
        {
            if (bubble.Value.bubbleData.bubbleSpecial == BubbleSpec.BOMB)
            {
                BombBubble d = bubble.Value.baseBubble as BombBubble;
                d.UnActivate();
                // Setting the bubble to STONE after UnActivate stops it from matching the BOMB
                // test on the next recount. For example, three bombs take CountBomb from 3 to 0,
                // with UpdateState run after each step.
                bubble.Value.bubbleData.bubbleSpecial = BubbleSpec.STONE;
                // The decrement goes through the setter, so UpdateState runs once for each
                // converted bomb.
                CountBomb--;
            }
        }
    }

    /// <summary>
    /// Runs after each field load and counts the bombs on it afresh, one for each, as activate
    /// and an explosion take one off for each.
    /// </summary>
    public void FindBomb()
    {
        _countBubble = 0;
        foreach (KeyValuePair<int, BubbleController> bubble in GameAreaPlay.Instance.bubblesArray)
        {
            if (bubble.Value.bubbleData.bubbleSpecial == BubbleSpec.BOMB)
            {
                _countBubble++;
            }
        }
        UpdateState();
    }
}
