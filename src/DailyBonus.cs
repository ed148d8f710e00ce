using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Daily bonus dialog, opened from the map's daily bonus button. It shows a row per day of the
/// run (DailyItem children "Main/days/day_1", "day_2", ...): past days ticked, today's gift to
/// take, later days greyed. Taking the gift moves the run on a day; Map records the time on
/// GameEvents.OnDailyBonusClaimed and hides the button for a day.
/// </summary>
public class DailyBonus : Dialog
{
    private static DailyBonus _instance;

    public Text tf_title;

    /// <summary>
    /// PlayerPrefs key of the day of the run to be given next, from 0.
    /// </summary>
    private const string KEY_DAY = "daily_bonus_day";

    /// <summary>
    /// A run is lost when a day is missed: more than two days since the last bonus.
    /// </summary>
    private const int RUN_BREAK_SECONDS = 2 * 86400;

    // The gift of each day of the run, in day order.
    private TypeDailyGift[] giftTypes = new TypeDailyGift[] {
        TypeDailyGift.GOLD, TypeDailyGift.BOOSTER, TypeDailyGift.GOLD, TypeDailyGift.RUBY,
        TypeDailyGift.BOOSTER, TypeDailyGift.GOLD, TypeDailyGift.RUBY
    };
    private int[] giftCounts = new int[] { 100, 1, 200, 5, 2, 500, 10 };
    private int[] giftBoosters = new int[] { -1, Booster.ITEM_FULL_POINTER, -1, -1, Booster.ITEM_FIREBALL, -1, -1 };

    private DailyItem[] days;

    public static DailyBonus Instance
    {
        get
        {
            if (_instance == null)
                SetInstance(out _instance);
            return _instance;
        }
    }

    public override void Awake()
    {
        _instance = this;
        buttonClose = gameObject.transform.FindChild("Main/buttonClose").gameObject.GetComponent<Button>();
        days = new DailyItem[giftTypes.Length];
        for (int i = 0; i < days.Length; i++)
        {
            days[i] = gameObject.transform.FindChild("Main/days/day_" + (i + 1)).GetComponent<DailyItem>();
        }
        base.Awake();
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
    }

    public void UpdateLocalization()
    {
        tf_title.text = Localization.t("dailyBonus_title");
    }

    public void InitInfo()
    {
        int currentDay = PlayerPrefs.GetInt(KEY_DAY, 0);
        if (Main.user.lastBonusAddedTime != 0 && Main.GetUnixTime() - Main.user.lastBonusAddedTime > RUN_BREAK_SECONDS)
        {
            currentDay = 0;
        }
        for (int i = 0; i < days.Length; i++)
        {
            days[i].Init(giftTypes[i], giftCounts[i], i + 1, i == currentDay ? (System.Action)OnGiftTaken : null, giftBoosters[i]);
            if (i < currentDay)
                days[i].CompliteDay();
            else if (i == currentDay)
                days[i].CurrentDay();
            else
                days[i].NextDay();
        }
        PlayerPrefs.SetInt(KEY_DAY, currentDay);
        DialogManager.ShowDialog(this);
    }

    /// <summary>
    /// Called by today's row once its gift is given; after the last day the run starts again.
    /// Then the day's bonus level (one of the GBB.COUNT_BONUS_LEVEL levels above the map's, by the
    /// day of the run) starts without the level start dialog; LevelCompleted pays its win.
    /// </summary>
    private void OnGiftTaken()
    {
        int day = PlayerPrefs.GetInt(KEY_DAY, 0);
        PlayerPrefs.SetInt(KEY_DAY, (day + 1) % giftTypes.Length);
        GameEvents.OnDailyBonusClaimed();
        DialogManager.HideAll();
        Globals.gameType = GameType.InGame;
        Level.Instance.Initialize(GameConfig.LEVELS_COUNT + 1 + day % GBB.COUNT_BONUS_LEVEL);
        Level.Instance.InitializeLevel();
    }

    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        _instance = null;
        base.DestroyDialog();
    }
}
