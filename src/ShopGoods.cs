/*
 * Static shop catalogue loaded from JSON: items are keyed by numeric id, bundles are kept as an
 * array, and GetItemPrice chooses between an item's base price and its _p price.
 */
using System;
using System.Collections.Generic;

public class ShopGoods
{
    public static Dictionary<int, GoodsEntity> itemsPackages = new Dictionary<int, GoodsEntity>();
    public static GoodsGroupEntity[] groups;
    public static GoodsEntity[] items;

    public static void Initialize(JSONObject json)
    {
        foreach (string key in json["items_package"].keys)
        {
            // Keys are numeric strings parsed to ints; a repeated key overwrites the earlier
            // entry.
            itemsPackages[int.Parse(key)] = new GoodsEntity(json["items_package"][key]);
            
        }
        groups = Array.ConvertAll(json["groups"].list.ToArray(), group => new GoodsGroupEntity(group));
    }

    public static GoodsEntity GetItemById(int id)
    {
        // The dictionary indexer throws KeyNotFoundException for an unknown id.
        return itemsPackages[id];
    }

    /// <summary>
    /// The _p price is used only when EnableUpdateCost is on, the user Pays, Globals.PaySession is
    /// false, and that price is positive. For example, cost_ruby 10 and cost_ruby_p 8 give 8 in
    /// that case and 10 otherwise.
    /// </summary>
    public static int GetItemPrice(int id)
    {
        GoodsEntity itemById = GetItemById(id);
        bool isNormalPrice = false;
        if (GameConfig.EnableUpdateCost)
            isNormalPrice = Main.user.Pays == true && Globals.PaySession == false ? true : false;
        if (itemById.typeGoods == TypeGoods.coins)
        {
            if (isNormalPrice && ShopGoods.GetItemById(id).cost_coins_p > 0)
                return ShopGoods.GetItemById(id).cost_coins_p;
            return ShopGoods.GetItemById(id).cost_coins;
        }
        else
        {
            if (isNormalPrice && ShopGoods.GetItemById(id).cost_ruby_p > 0)
                return ShopGoods.GetItemById(id).cost_ruby_p;
            return ShopGoods.GetItemById(id).cost_ruby;
        }
    }
}
