/*
 * Fills a four-slot deck summary from a party array. Each slot shows either a card or an empty
 * placeholder. Filled slots get level, HP and attack labels that include accessory bonuses and the
 * leader skill bonus, and their HP is summed into a deck total. The leader skill is built from
 * party[0] and applied to every filled slot, and party[0]'s character table entry also supplies
 * the leader skill description label. getDeckTotalHP returns the total computed by the last
 * InitDeck call.
 */
using Shield.InGame.Skill;
using UnityEngine;

public class DeckInfo : MonoBehaviour
{
    public MainCardFrame[] cardFrames;
    public GameObject[] emptyCards;
    public UILabel deckNumber;
    public UILabel totalHPLabel;
    public RecursiveLocalize leaderSkillLabel;
    public UISymbolLabel leaderSkillSymbolLabel;
    public GameObject grid;
    public CompanionInfo companionInfo;
	public UILabel[] levels;
	public UILabel[] stats;

    /// <summary>
    /// Sum of the final per-slot HP, with accessory and leader bonuses included; it is reset at the
    /// start of each InitDeck.
    /// </summary>
    private int deckTotalHP;
    public int getDeckTotalHP
    {
        get { return deckTotalHP; }
    }
    /// <summary>
    /// Always walks exactly four slots, so party, cardFrames, emptyCards, levels and stats each
    /// need at least four entries. party[0] must be non-null because its templateId is read for the
    /// leader skill label.
    /// </summary>
    public void InitDeck(CharacterInventoryItem[] party)
    {
        deckTotalHP = 0;
        LeaderSkill leaderSkill = new LeaderSkill(party[0]);

        for (int i = 0; i < 4; i++)
        {
            if (party[i] == null || string.IsNullOrEmpty(party[i].templateId))
            {
                SetEmptyCard(i);
                // An empty slot's frame still receives the slot's entry, which may be null.
                cardFrames[i].InitCardData(party[i]);
            }
            else
            {
                emptyCards[i].SetActive(false);
                cardFrames[i].transform.parent.gameObject.SetActive(true);
                cardFrames[i].SetCard(party[i], true);
                cardFrames[i].UpdateDepth(3);

                // The accessory call yields only the bonus, which is then added to the base value.
                // For example, HP 1000 with a 100 bonus gives 1100 before the leader skill is
                // applied.
                int characterHP = party[i].GetAccessoryIncreasingValueByType(AccessoryData.Ability.AbilityType.HP, party[i].HP);
                int tempCharacterHP = party[i].HP + characterHP;
                int characterAttackDamage = party[i].GetAccessoryIncreasingValueByType(AccessoryData.Ability.AbilityType.attackDamage, party[i].attackDamage);
                int tempAttackDamage = party[i].attackDamage + characterAttackDamage;

                // Deck summary should contain leader skill bonus
                LeaderSkill.SkillValueInDeckInfo skillValues = leaderSkill.SetCharacterInventoryItemData(party[i], new LeaderSkill.SkillValueInDeckInfo(tempCharacterHP, tempAttackDamage));

                // The leader bonus is stacked on top of the accessory-boosted values, so the
                // labels and deckTotalHP show the final stats.
                tempCharacterHP += skillValues.HP;
                tempAttackDamage += skillValues.attackDamage;
                
                SetLevelStatLabel(i, party[i].level, tempCharacterHP, tempAttackDamage);
                deckTotalHP += tempCharacterHP;
            }
        }

        if (totalHPLabel != null)
        {
            totalHPLabel.text = deckTotalHP.ToString();
        }

        // Leader skill 초기 표시가 여기서 되기 때문에 초기값이 보장돼야 한다.
        if (!string.IsNullOrEmpty(party[0].templateId))
        {
            SetLeaderSkillLabel(party[0]);
        }
    }

    /// <summary>
    /// Hides the card frame's parent and shows the placeholder in its place.
    /// </summary>
    private void SetEmptyCard(int cardIndex)
    {
        cardFrames[cardIndex].transform.parent.gameObject.SetActive(false);
        emptyCards[cardIndex].SetActive(true);
    }

	/// <summary>
	/// The "[AFAFAF]...[-]" parts are NGUI color markup that tint the prefixes. The length
	/// comparison counts those tags too, but both lines carry the same tags. Padding only goes one
	/// way: a longer attack line leaves the HP line unpadded.
	/// </summary>
	private void SetLevelStatLabel(int cardIndex, int characterLevel, int characterHp, int characterAttackDamage)
	{
		levels[cardIndex].text = "[AFAFAF]Lv :[-] " + characterLevel;

		string tempText = "[AFAFAF]H P :[-] " + characterHp;
		string tempText2 = "[AFAFAF]" + Localization.Get("ATTACKDAMAGE") + " :[-] " + characterAttackDamage;

		/// Make two stat texts same length (for 4 digit number)
		if (tempText.Length > tempText2.Length)
		{
			int difference = tempText.Length - tempText2.Length;

			for (int i = 0; i < difference; i++)
			{
				tempText2 += " ";
			}
		}
		stats[cardIndex].text = tempText + "\n" + tempText2;
	}

    /// <summary>
    /// Looks up the leader's character entry and then its leader skill entry. The generated
    /// description becomes the localize key, and the symbol label is then left-pivoted and
    /// refreshed.
    /// </summary>
    private void SetLeaderSkillLabel(CharacterInventoryItem leaderCharacter)
    {
        CharacterData leaderCharacterData = TableManager.Instance.GetDataByKey<CharacterData>(leaderCharacter.templateId);
        LeaderSkillData leaderSkillData = TableManager.Instance.GetDataByKey<LeaderSkillData>(leaderCharacterData.leaderSkillNo);
        leaderSkillLabel.key = ReplaceDetailSign.ReplaceLeaderSkillDescription(leaderSkillData);
        leaderSkillSymbolLabel.SetPivot(UISymbolLabel.SymbolLabelPivot.Left);
        leaderSkillSymbolLabel.RefreshSymbolLabel();
    }
}
