/// <summary>
/// Plain data record for one message: numeric id, sid string, item, type, text and value.
/// </summary>
public class MessageEntity
{
    public int id;
    public string sid;
    public int item;
    public int type;
    public string text;
    public int value;
}
