/// <summary>
/// A material stack the player owns. Field names are the JSON keys of the server's item objects.
/// </summary>
public class MaterialInventoryItem : MaterialItem
{
    public string itemId;

    public MaterialInventoryItem()
    {
    }

    public MaterialInventoryItem(string itemId, string templateId, int count) : base(templateId, count)
    {
        this.itemId = itemId;
    }
}
