/// <summary>
/// A count of one material (MaterialItemData templateId), as in craft conditions and item requests.
/// </summary>
public class MaterialItem
{
    public string templateId;
    public int count;

    public MaterialItem()
    {
    }

    public MaterialItem(string templateId, int count)
    {
        this.templateId = templateId;
        this.count = count;
    }
}
