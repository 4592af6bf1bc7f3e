/*
 * Works out the gold a limit break costs as a per-rank price times the material count, shows it
 * next to the player's gold, and colours the held amount red when it falls short. IsEnoughGold
 * compares against the last computed need, so CalculateGold must run for the current character
 * first.
 */
using UnityEngine;

public class LimitBreakGoldCalculator : MonoBehaviour, GoldCalculator {

    public UILabel neededGold;
    public UILabel hadGold;
    public readonly int NormalPrice = 1000;
    public readonly int RarePrice = 3000;
    public readonly int SuperRarePrice = 5000;
    public readonly int SuperSuperRarePrice = 7000;
    public readonly int UltraRarePrice = 10000;
    /// <summary>
    /// Kept between calls and starts at 0, so IsEnoughGold returns true before any calculation.
    /// </summary>
    int need;

    void Start()
    {
        hadGold.text = AccountManager.Instance.Account.gold.ToString();
    }

    public bool IsEnoughGold()
    {
        return (need <= AccountManager.Instance.Account.gold.Value);
    }

    public void CalculateGold(CharacterInventoryItem baseCharacter, int materialItemCount)
    {
        hadGold.text = AccountManager.Instance.Account.gold.ToString();

        CharacterData tempData = baseCharacter != null
            ? TableManager.Instance.GetDataByKey<CharacterData>( baseCharacter.templateId )
            : null;
        // Reset to 0 before the rank check. With a null character, need stays 0 and neither the
        // needed-gold label nor the colour changes.
        need = 0;

        if (baseCharacter != null)
        {
            // For example, rank SR with 3 materials gives 5000 × 3 = 15000. A rank outside these
            // five cases leaves need at 0.
            switch(tempData.rank)
            {
                case CharacterData.CardRank.N:
                    need = NormalPrice * materialItemCount;
                    break;
                case CharacterData.CardRank.R:
                    need = RarePrice * materialItemCount;
                    break;
                case CharacterData.CardRank.SR:
                    need = SuperRarePrice * materialItemCount;
                    break;
                case CharacterData.CardRank.SSR:
                    need = SuperSuperRarePrice * materialItemCount;
                    break;
                case CharacterData.CardRank.UR:
                    need = UltraRarePrice * materialItemCount;
                    break;
            }

            neededGold.text = need.ToString();

            // The text turns red only when need exceeds the held gold. An exact match counts as
            // enough, matching the <= in IsEnoughGold.
            if( need > AccountManager.Instance.Account.gold.Value ) {
                hadGold.color = Color.red;
            }
            else {
                hadGold.color = Color.white;
            }
        }
    }
}
