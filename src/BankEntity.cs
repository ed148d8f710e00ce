/// <summary>
/// Holds one currency pack read from JSON: id, value, cost and tier must be present, while oldCost,
/// type and discont stay 0 or empty when their fields are absent.
/// </summary>
public class BankEntity
{
    public string id;
    public int value;
    public float cost;
    public int tier;

    public float old_cost;
    public int type;
    public string discont = string.Empty;

    public BankEntity(JSONObject json)
    {
        id = json["id"].str;
        value = (int)json["value"].n;
        cost = (float)json["cost"].n;
        tier = (int)json["tier"].n;
        if (json.HasField("oldCost"))
            old_cost = (float) json["oldCost"].n;
        if (json.HasField("type"))
            type = (int)json["type"].n;
        if (json.HasField("discont"))
            discont = json["discont"].str;
    }
}
