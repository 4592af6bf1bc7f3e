/// <summary>
/// What an enemy drops in battle: gold or a box of one colour.
/// </summary>
public enum DropItemType
{
    Gold,
    GoldBox,
    SilverBox,
    BronzeBox
}
