/// <summary>
/// Shop item read from JSON. Coin and ruby prices, including the _p variants, default to 0 when
/// missing, while relation_lvl, count, count_free and show_ads are required.
/// </summary>
public class GoodsEntity
{
    public int id;
    public int cost_coins;
    public int cost_ruby;
    public int cost_coins_p;
    public int cost_ruby_p;
    public TypeGoods typeGoods;
    public int relation_lvl;
    public int count;
    public int count_free;
    public bool show_ads;

    public GoodsEntity(JSONObject json)
    {
        id = (int)json["id"].n;
        if (json.HasField("cost_coins"))
            cost_coins = (int)json["cost_coins"].n;
        else cost_coins = 0;
        if (json.HasField("cost_ruby"))
            cost_ruby = (int)json["cost_ruby"].n;
        else cost_ruby = 0;

        if (json.HasField("cost_coins_p"))
            cost_coins_p = (int)json["cost_coins_p"].n;
        else cost_coins_p = 0;
        if (json.HasField("cost_ruby_p"))
            cost_ruby_p = (int)json["cost_ruby_p"].n;
        else cost_ruby_p = 0;
        relation_lvl = (int)json["relation_lvl"].n;
        count = (int)json["count"].n;
        count_free = (int)json["count_free"].n;
        // Any nonzero value turns ads on.
        show_ads = (int)json["show_ads"].n == 0 ? false : true;
        // A positive coin price marks the item as sold for coins; otherwise it counts as rubies,
        // even when both prices are 0.
        if (cost_coins > 0)
            typeGoods = TypeGoods.coins;
        else typeGoods = TypeGoods.rubys;
    }
}
