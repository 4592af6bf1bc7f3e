/// <summary>
/// Bundles nullable criteria values, so each may stay unset, with an includeCharacter string.
/// </summary>
public class Condition 
{
	public int? characterType;
	public int? propertiesType;
	public int?[] comboEffectCount;
	public int? currentHpPercent;
	public bool? currentHpSign;
	public int? chainCount;
	public string includeCharacter;
}
