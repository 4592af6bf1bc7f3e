/*
 * Works out and shows the gold a transmission costs, and reports whether the account can pay it.
 * CalculateGold sets the stored cost to a per-rank price times the number of materials, refreshes
 * the held-gold label and colours it red when gold is short. IsEnoughGold compares that stored
 * cost with current gold, so it reflects the last CalculateGold call.
 */
using UnityEngine;

public class TransmissionGoldCalculator : MonoBehaviour, GoldCalculator {

    public UILabel neededGold;
    public UILabel hadGold;

    /// <summary>
    /// Cost from the last CalculateGold call; it starts at 0.
    /// </summary>
    int need;
    public readonly int NormalPrice = 1000;
    public readonly int RarePrice = 2000;
    public readonly int SuperRarePrice = 3000;
    public readonly int SuperSuperRarePrice = 5000;
    public readonly int UltraRarePrice = 10000;
	
    void Start()
    {
        hadGold.text = AccountManager.Instance.Account.gold.ToString();
    }

    public bool IsEnoughGold()
    {
        return need <= AccountManager.Instance.Account.gold.Value;
    }

    public void CalculateGold(CharacterInventoryItem baseCharacter, int materialItemCount)
    {
        hadGold.text = AccountManager.Instance.Account.gold.ToString();


        CharacterData BaseCharacterTableData = baseCharacter != null ? TableManager.Instance.GetDataByKey<CharacterData>(baseCharacter.templateId) : null;
        need = 0;

        // For example, an SR base card with 3 materials costs 3000 × 3 = 9000. A rank outside the
        // five cases leaves the cost at 0, and a null card leaves it at 0 without updating the
        // needed-gold label.
        if (baseCharacter != null)
        {
            switch (BaseCharacterTableData.rank)
            {
                case CharacterData.CardRank.N:  need = NormalPrice * materialItemCount;          break;
                case CharacterData.CardRank.R:  need = RarePrice * materialItemCount;            break;
                case CharacterData.CardRank.SR: need = SuperRarePrice * materialItemCount;       break;
                case CharacterData.CardRank.SSR:need = SuperSuperRarePrice * materialItemCount;  break;
                case CharacterData.CardRank.UR: need = UltraRarePrice * materialItemCount;       break;
            }
            neededGold.text = need.ToString();

            if(need > AccountManager.Instance.Account.gold.Value)
            {
                hadGold.color = Color.red;

            }
            else
            {
                hadGold.color = Color.white;
            }

        }
    }
}
