/*
 * Static list of bank entries built from the JSON currency array, with lookup by id and a split by
 * type into bank items (type 0) and offers (any other type).
 */
using System.Collections.Generic;

public class BankGoods
{
    public static BankEntity[] items;

    public static void Initialize(JSONObject json)
    {
        items = new BankEntity[json["currency"].list.Count];
        var i = 0;
        foreach (JSONObject item in json["currency"].list)
        {
            items[i] = new BankEntity(item);
            i += 1;
        }
    }

    /// <summary>
    /// Ids come out in the same order as the entries in the JSON array.
    /// </summary>
    public static string[] GetIDs()
    {
        var array = new string[items.Length];
        for (var i = 0; i < items.Length; i++)
            array[i] = items[i].id;
        return array;
    }

    /// <summary>
    /// Linear search that returns the first entry with a matching id, or null when there is none.
    /// </summary>
    public static BankEntity GetItem(string id)
    {
        foreach (var item in items)
            if (id == item.id)
                return item;
        return null;
    }

    public static List<BankEntity> GetBankItems()
    {
        var list = new List<BankEntity>();
        foreach (var item in items)
        {
            if (item.type == 0)
                list.Add(item);
        }
        return list;
    }

    public static List<BankEntity> GetOfferItems()
    {
        var list = new List<BankEntity>();
        foreach (var item in items)
        {
            if (item.type != 0)
                list.Add(item);
        }
        return list;
    }
}
