/*
 * Holds one prize slot of the daily wheel. Init stores the prize type, amount and icon, and for
 * booster prizes the booster ids as well. GetInfoPrize describes the prize as text. GetPrize
 * grants it: gold goes to coins locally, rubies go through the server when it can be reached, and
 * boosters add the amount to each listed booster.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelItem : MonoBehaviour
{
    public Text tf_count;
    public Image i_Ico;

    private TypeDailyGift currentType;

    private int[] boosterPrize = null;

    private int countPrize;

    public void Init(TypeDailyGift type, int count, Sprite icons, int[] boosterIds = null)
    {
        currentType = type;

        countPrize = count;
        tf_count.enabled = true;
        
        switch (currentType)
        {
            case TypeDailyGift.GOLD:
                tf_count.text = "x" + countPrize;
                break;
            case TypeDailyGift.RUBY:
                tf_count.text = "x" + countPrize;
                break;
            // Booster slots keep the "x" text but always hide the count label.
            case TypeDailyGift.BOOSTER:
                tf_count.text = "x" + countPrize;
                tf_count.enabled = false;
                boosterPrize = boosterIds;
                if(countPrize<2)
                {
                    tf_count.enabled = false;
                }
                break;
        }

        i_Ico.sprite = icons;
    }

    public string GetInfoPrize()
    {
        
        // Booster prizes list their booster types separated by commas with the trailing comma
        // trimmed; they give an empty string when no ids were set.
        if (currentType == TypeDailyGift.BOOSTER)
        {
            string str = string.Empty;
            
            if (boosterPrize != null)
            {
                foreach (int boosterID in boosterPrize)
                {                    
                    str += Booster.GetBoosterByType(boosterID).type + ",";
                }
            }
            str = str.Trim(',');
            return str;
        }
        // Other prizes read as type and amount, e.g. GOLD with 50 gives "GOLD_50".
        return currentType + "_" + countPrize;
    }

    public void GetPrize()
    {
        switch (currentType)
        {
            case TypeDailyGift.GOLD:
                
                Main.user.coins += countPrize;

                break;
            case TypeDailyGift.RUBY:
                // When signed in and the server is reachable, ruby is replaced by the total the
                // server returns, not added locally.
                if (Main.user.lastLoginId!=string.Empty && EventAnalysis.facebookController.IsConnectionToServerOk())
                {
                    ServerAPI.SaveBalance(json =>
                    {
                        Main.user.ruby = (int) json["coins"].n;
                    },countPrize);
                }
                else
                {
                    Main.user.ruby += countPrize;
                }
                
                break;
            case TypeDailyGift.BOOSTER:
                if (boosterPrize != null)
                {
                    // Each listed booster receives the full countPrize, e.g. two ids with count 2
                    // add 2 to each of them.
                    foreach (int boosterID in boosterPrize)
                    {
                        Booster booster = Booster.GetBoosterByType(boosterID);
                        booster.count += countPrize;
                        booster.UpdateCount();
                    }
                }
                break;
        }
    }
}
