/*
 * Works out and shows the gold an enhancement costs, and tints the owned-gold label red when the
 * account cannot pay. Each CalculateGold overload refreshes the owned-gold label and stores the
 * cost in need. IsEnoughGold later compares need with the account's gold, so a CalculateGold call
 * has to come before that check.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnhanceGoldCalculator : MonoBehaviour, GoldCalculator
{
    public const int characterEnhanceFactor = 200;
    public const int accessoryEnhanceFactor = 200;
    
    public UILabel neededGold;
	public UILabel hadGold;
    
    /// <summary>
    /// Last computed cost. It starts at 0, so IsEnoughGold returns true until a cost has been
    /// calculated.
    /// </summary>
    private int need;

    private void Start()
    {
        this.hadGold.text = AccountManager.Instance.Account.gold.ToString();
        this.neededGold.text = "0";
    }

    public bool IsEnoughGold()
    {
        return this.need <= AccountManager.Instance.Account.gold.Value;
    }

    public void CalculateGold(CharacterInventoryItem baseCharacter, int materialItemCount)
    {
        this.hadGold.text = AccountManager.Instance.Account.gold.ToString();
        // With no base character the owned-gold text is still refreshed, but need and the cost
        // label keep their previous values.
        if (baseCharacter != null)
        {
            // Example: a level 5 base with 3 materials costs 5 * 200 * 3 = 3000. Zero materials
            // gives a cost of 0.
            this.need = baseCharacter.level * 200 * materialItemCount;
            this.neededGold.text = this.need.ToString();
            if (this.need > AccountManager.Instance.Account.gold.Value)
            {
                this.hadGold.color = Color.red;
                return;
            }
            this.hadGold.color = Color.white;
        }
    }

    public void CalculateGold(AccessoryInventoryItem baseAccessory, List<AccessoryInventoryItem> materialItemList)
    {
        this.hadGold.text = AccountManager.Instance.Account.gold.ToString();
        if (baseAccessory != null)
        {
            // The cost scales with the summed ranks of the materials, not their count. Example: a
            // level 4 base with materials of rank 2 and 3 costs 4 * 200 * 5 = 4000.
            this.need = baseAccessory.level * 200 * this.GetMaterialRankCount(materialItemList);
            this.neededGold.text = this.need.ToString();
            if (this.need > AccountManager.Instance.Account.gold.Value)
            {
                this.hadGold.color = Color.red;
                return;
            }
            this.hadGold.color = Color.white;
        }
    }

    private int GetMaterialRankCount(List<AccessoryInventoryItem> materialItemList)
    {
        int num = 0;
        foreach (AccessoryInventoryItem current in materialItemList)
        {
            AccessoryData dataByKey = TableManager.Instance.GetDataByKey<AccessoryData>(current.templateId);
            // Each material's rank comes from its table row, looked up by templateId.
            num += (int)dataByKey.rank;
        }
        return num;
    }
}
