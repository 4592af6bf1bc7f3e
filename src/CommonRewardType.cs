//共通の報酬タイプ
public enum CommonRewardType 
{
	/// <summary>
	/// Members take implicit values from 0 (Character) through 10 (BPPotion).
	/// </summary>
	Character,
	Accessory,
	Item,
	Gold,
	GachaPoint,
	Exp,
	FreeStone,
	RaidPoint,
	eventPoint,
	APPotion,
	BPPotion,
}
