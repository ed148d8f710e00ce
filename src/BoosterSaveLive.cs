/*
 * A single shared booster whose generic activate does nothing. Its use is spent through UseBoost
 * instead. After each field load, FindDeath adds at most one to _countBubble and then calls
 * UpdateState.
 */
using System.Collections.Generic;
using System;

public class BoosterSaveLive : Booster
{
    private static BoosterSaveLive _instance = new BoosterSaveLive();

    public static BoosterSaveLive instance
    {
        get { return _instance; }
    }

    public BoosterSaveLive()
    {
        if (_instance != null)
        {
            throw new Exception("cant create another instance");
        }
        icon = GameConfig.BOOSTER_ICON_SAVELIFE;
        type = Booster.Type.SAVE_DEATH;
        id = ITEM_SAVE_DEATH;
        levelNeed = ShopGoods.GetItemById(id).relation_lvl;
        chooseOnLevelStart = false;
        title = Localization.t("booster_title_" + id);
        hintText = Localization.t("hint_boost_" + id);
        GameEvents.OnLocanizationChanged += new GameEvents.GameEvent(UpdateLocalization);
        UpdateLocalization();
        _countBubble = 0;
        // FindDeath runs after every field load. The count is zeroed only here in the constructor.
        FieldEvents.FinishLoad += FindDeath;
    }

    public void UpdateLocalization()
    {
        title = Localization.t("booster_title_" + id);
        hintText = Localization.t("hint_boost_" + id);
    }

    /// <summary>
    /// This override is empty, so the common activation path spends nothing and plays no sound.
    /// </summary>
    public override void activate()
    {
    }

    /// <summary>
    /// The use is spent only here. There is no sound, and nothing happens at a count of zero or
    /// below.
    /// </summary>
    public void UseBoost()
    {
        if (count <= 0)
        {
            return;
        }
        base.activate();
        count--;
        UpdateCount();
    }

	/// <summary>
	/// The loop stops at the first DEATH bubble, so each load adds at most one. Without a reset
	/// here, two loads with death bubbles leave _countBubble at 2.
	/// </summary>
	public void FindDeath()
	{
		foreach (KeyValuePair<int, BubbleController> bubble in GameAreaPlay.Instance.bubblesArray)
		{
			if (bubble.Value.bubbleData.bubbleSpecial == BubbleSpec.DEATH)
			{
                _countBubble++;
                break;
			}
		}
        UpdateState();
    }
}
