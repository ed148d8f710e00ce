/*
 * Bundle of goods read from JSON, with its member item ids, cost, discount and currency.
 */
using System;

public class GoodsGroupEntity
{
    public int id;
    public int groupId;
    public int visible;
    public int count;
    public int[] items;
    public int cost;
    public int discount;
    public int currency;

    public GoodsGroupEntity(JSONObject json)
    {
        id = (int)json["id"].n;
        visible = (int)json["visible"].n;
        count = (int)json["count"].n;
        // items arrives as a comma-separated string, so 3,7,12 becomes {3, 7, 12}.
        items = Array.ConvertAll(json["items"].str.Split(','), s => int.Parse(s.ToString()));
        cost = (int)json["cost"].n;
        discount = (int)json["discount"].n;
        currency = (int)json["currency"].n;
    }
}
