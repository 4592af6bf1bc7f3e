/// <summary>
/// Declares a gold sufficiency check and a gold calculation from a base character and material
/// count.
/// </summary>
public interface GoldCalculator {	
	//素材戻り値の追加
	bool IsEnoughGold();
	void CalculateGold(CharacterInventoryItem baseCharacter, int materialItemCount);
}
