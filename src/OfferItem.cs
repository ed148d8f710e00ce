/*
 * Plain data holder for one offer: prices, an amount, type, tier and booster id and count arrays.
 */
using UnityEngine;

public class OfferItem
{   
    public string ID;

    public float oldPrice;

    public float currentPrice;
    
    public int value;

    public int [] boosterIdReward;
    public int [] boosteCount;
    
    public int type;
    public int tier;
}
