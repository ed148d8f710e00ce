/*
 * Central ad configuration: placeholder AdColony zone IDs, analytics event names, and helpers that
 * add a level-range suffix to event names. The private levelConfig table drives that suffix
 * through GetIndexes, which every Get...Event method calls, so the results match the
 * ENTER_GAME_1..4 style constants. CanShow checks the length of Main.user.levelsHistory.
 */
using UnityEngine;

public class AdsConfig
{
    public static int START_ADS = 8;
    public static int START_REWARD = 36;
    public static string APP_ID_ADDCOLONY = "YOUR_ADCOLONY_APP_ID";
    /// <summary>
    /// Read as consecutive pairs of inclusive range bounds (1-10, 11-19, 20-30); the trailing odd
    /// value 31 is the label for every level above the last pair.
    /// </summary>
    private static int[] levelConfig = new int[] { 1, 10, 11, 19, 20, 30, 31};
    public static string ENTER_GAME_ADDCOLONY_1 = "YOUR_ADCOLONY_ENTER_GAME_ZONE_ID";
    public static string LEVEL_FAILED_ADDCOLONY_1 = "YOUR_ADCOLONY_LEVEL_FAILED_ZONE_ID";
    public static string LIVES_ADDCOLONY_1 = "YOUR_ADCOLONY_LIVES_ZONE_ID";
    public static string LEVEL_COMPLITE_ADDCOLONY_1 = "YOUR_ADCOLONY_LEVEL_COMPLETE_ZONE_ID";
    public static string BANK_CLOSE_ADDCOLONY = "YOUR_ADCOLONY_BANK_CLOSE_ZONE_ID";
    public static string REWARD_BANK_ADDCOLONY = "YOUR_ADCOLONY_REWARD_BANK_ZONE_ID";
    public static string REWARD_MOVES_ADDCOLONY = "YOUR_ADCOLONY_REWARD_MOVES_ZONE_ID";
    public static string REWARD_LIVES_ADDCOLONY = "YOUR_ADCOLONY_REWARD_LIVES_ZONE_ID";
    public static string REWARD_UNLOCK_ADDCOLONY = "YOUR_ADCOLONY_REWARD_UNLOCK_ZONE_ID";
    public static string REWARD_BOOSTER_ADDCOLONY = "YOUR_ADCOLONY_REWARD_BOOSTER_ZONE_ID";
    public static string REWARD_BONUS_ADDCOLONY = "YOUR_ADCOLONY_REWARD_BONUS_ZONE_ID";

    public static string ENTER_GAME = "enter_game";
    public static string LEVEL_FAILED = "level_failed";
    public static string NO_LIVES = "no_lives";
    public static string LEVEL_COMPLITE = "level_complete";
    public static string BANK_CLOSE = "bank_close";
    public static string REWARD_BANK = "bank";
    public static string REWARD_MOVES = "out_of_moves";
    public static string REWARD_LIVES = "out_of_lives";
    public static string REWARD_UNLOCK = "unlock";
    public static string REWARD_BOOSTER = "booster";
    public static string REWARD_BONUS = "daily_bonus";
    public static string REWARD_WHEEL = "daily_wheel";

    public static string ENTER_GAME_1 = "enter_game_1_10";
    public static string ENTER_GAME_2 = "enter_game_11_19";
    public static string ENTER_GAME_3 = "enter_game_20_30";
    public static string ENTER_GAME_4 = "enter_game_31";

    public static string LEVEL_FAILED_1 = "level_failed_1_10";
    public static string LEVEL_FAILED_2 = "level_failed_11_19";
    public static string LEVEL_FAILED_3 = "level_failed_20_30";
    public static string LEVEL_FAILED_4 = "level_failed_31";

    public static string LEVEL_COMPLITE_1 = "level_complete_1_10";
    public static string LEVEL_COMPLITE_2 = "level_complete_11_19";
    public static string LEVEL_COMPLITE_3 = "level_complete_20_30";
    public static string LEVEL_COMPLITE_4 = "level_complete_31";

    public static string NO_LIVES_1 = "no_lives_1_10";
    public static string NO_LIVES_2 = "no_lives_11_19";
    public static string NO_LIVES_3 = "no_lives_20_30";
    public static string NO_LIVES_4 = "no_lives_31";

    /// <summary>
    /// Returns the range label for a level, e.g. 15 fails 15 &lt;= 10 at i = 0, then passes 15
    /// &lt;= 19 at i = 2, giving "11_19".
    /// </summary>
    private static string GetIndexes(int level)
    {
            // Stepping by 2 while i < Length - 1 visits only full pairs (i = 0, 2, 4) and never
            // reads past the array; only upper bounds are compared, so 0 or negative levels fall
            // into "1_10".
            for (int i = 0; i < levelConfig.Length - 1; i += 2)
            {
                if (level <= levelConfig[i + 1])
                {
                    return levelConfig[i] + "_" + levelConfig[i + 1];
                }
            }
       // Reached only when the level exceeds every pair's upper bound, e.g. 40 yields "31".
       return levelConfig[levelConfig.Length-1].ToString();
    }

    public static  bool CanShow
    {
        // Becomes true once the history holds at least START_REWARD (36) entries.
        get { return Main.user.levelsHistory.Count >= START_REWARD; }
    }

    public static string GetEnterGameEvent(int level)
    {
        // e.g. level 25 gives "enter_game_20_30", the same string as ENTER_GAME_3.
        return ENTER_GAME + "_" + GetIndexes(level);
    }

    public static string GetLevelFailedEvent(int level)
    {
        return  LEVEL_FAILED + "_" + GetIndexes(level);
    }

    public static string GetNoLivesEvent(int level)
    {
        return  NO_LIVES + "_" + GetIndexes(level);
    }

    public static string GetLevelCompleteEvent(int level)
    {
        return LEVEL_COMPLITE + "_" + GetIndexes(level);
    }
}
