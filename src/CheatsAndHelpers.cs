/*
 * Debug helpers that rewrite the player's progress and then save it through LocalStorage.
 */
using System;
using UnityEngine;

public class CheatsAndHelpers
{
    /// <summary>
    /// Gives each level from 1 to lastOpenedLevel a score of 1000000, adding history entries where
    /// they are missing. If index i-1 is at position k of episodeEndLevels, episode k+1 is
    /// unlocked.
    /// </summary>
    public static void SetLevelProgress(int lastOpenedLevel)
    {
        for (int i = 1; i <= lastOpenedLevel; i++)
        {
            if (Main.user.levelsHistory.Count < i)
                Main.user.levelsHistory.Add(1000000);
            else
                Main.user.levelsHistory[i - 1] = 1000000;

            if (Map.Instance.episodeEndLevels.Contains(i - 1))
                Main.user.unlockedEpisodes.Add(Map.Instance.episodeEndLevels.IndexOf(i - 1) + 1);
        }
        LocalStorage.Save();   
    }

    /// <summary>
    /// Deletes all PlayerPrefs and starts a new user with full lives and no boosters.
    /// </summary>
    public static void ResetAllProgress()
    {
       
        PlayerPrefs.DeleteAll();

        Main.user = new AppUser();
        Main.user.lives = Main.user.maxLives;
        for (int i = 0; i < Booster.list.Length; i++)
            Booster.list[i].count = 0;
        LocalStorage.Save();



    }
}
