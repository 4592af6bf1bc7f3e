/// <summary>
/// A material item's table row (key: templateId).
/// </summary>
public class MaterialItemData : IDataStruct
{
    public string templateId;
    public string[] displayName;
    public CharacterData.CardRank rank;
    public Base_Character.CharacterProperties materialProperties;

    public override string GetKey()
    {
        return templateId;
    }
}
