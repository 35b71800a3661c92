/// <summary>
/// An item's data from item.json.
/// </summary>
public class Item
{
    public int id;
    public string name;
    public string layer_name;
    public string iconTag;
    public int style;
}
