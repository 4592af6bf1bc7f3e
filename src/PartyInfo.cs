/// <summary>
/// The player's decks: DECK_COUNT decks of PARTY_SIZE slots (slot 0 is the leader), and which
/// one is the main deck. Empty slots hold a blank CharacterInventoryItem.
/// </summary>
public class PartyInfo
{
    public const int DECK_COUNT = 3;
    public const int PARTY_SIZE = 4;

    private CharacterInventoryItem[][] parties = new CharacterInventoryItem[DECK_COUNT][];
    private int mainDeckIndex;

    public PartyInfo()
    {
        for (int i = 0; i < DECK_COUNT; i++)
        {
            parties[i] = Fit(null);
        }
    }

    /// <summary>
    /// A working copy for deck editing: its own slot arrays, the same characters.
    /// </summary>
    public PartyInfo(PartyInfo other) : this()
    {
        if (other == null)
        {
            return;
        }
        for (int i = 0; i < DECK_COUNT; i++)
        {
            parties[i] = Fit(other.parties[i]);
        }
        mainDeckIndex = other.mainDeckIndex;
    }

    public CharacterInventoryItem[] GetParty(int index)
    {
        if (index < 0 || index >= DECK_COUNT)
        {
            return null;
        }
        return parties[index];
    }

    public void SaveParty(int index, CharacterInventoryItem[] party)
    {
        if (index < 0 || index >= DECK_COUNT)
        {
            return;
        }
        parties[index] = Fit(party);
    }

    public CharacterInventoryItem[] GetMainDeck()
    {
        return parties[mainDeckIndex];
    }

    public int GetMainDeckNumber()
    {
        return mainDeckIndex;
    }

    public void SetMainDeck(int index)
    {
        if (index >= 0 && index < DECK_COUNT)
        {
            mainDeckIndex = index;
        }
    }

    /// <summary>
    /// True when the character sits in any deck (so it may not be sold or used as material).
    /// </summary>
    public bool isEquiped(string characterId)
    {
        if (string.IsNullOrEmpty(characterId))
        {
            return false;
        }
        foreach (CharacterInventoryItem[] party in parties)
        {
            foreach (CharacterInventoryItem item in party)
            {
                if (item != null && item.characterId == characterId)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Points every slot at the inventory's current object for its character, since replies
    /// replace inventory entries with new objects.
    /// </summary>
    public void RefreshAllPartyInfo()
    {
        for (int i = 0; i < DECK_COUNT; i++)
        {
            Refresh(parties[i]);
        }
    }

    public void RefreshMainPartyInfo()
    {
        Refresh(parties[mainDeckIndex]);
    }

    private static void Refresh(CharacterInventoryItem[] party)
    {
        Inventory inventory = AccountManager.Instance.Account.inventory;
        for (int i = 0; i < party.Length; i++)
        {
            if (party[i] == null || string.IsNullOrEmpty(party[i].characterId))
            {
                continue;
            }
            CharacterInventoryItem current = inventory.FindCharacter(party[i].characterId);
            if (current != null)
            {
                party[i] = current;
            }
        }
    }

    private static CharacterInventoryItem[] Fit(CharacterInventoryItem[] party)
    {
        CharacterInventoryItem[] result = new CharacterInventoryItem[PARTY_SIZE];
        for (int i = 0; i < PARTY_SIZE; i++)
        {
            CharacterInventoryItem item = (party != null && i < party.Length) ? party[i] : null;
            result[i] = item ?? new CharacterInventoryItem();
        }
        return result;
    }
}
