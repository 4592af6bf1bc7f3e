/*
 * Turns a sub-screen name into its parent scene name and records, in public fields, the tab that
 * scene should open on. It also holds the character chosen for the detail screen and rebuilds the
 * last started story from PlayerPrefs. SelectTab rewrites its ref argument, so the caller sees the
 * parent scene name. Each branch sets its tab field even for the plain scene name. Opening
 * CHARACTERDETAIL therefore resets the tab to Character and does not keep a tab picked by an
 * earlier call. The fields keep their values between calls until a later call overwrites them.
 */
using UnityEngine;
using Shield.StoryLink;
using Shield.StoryLink.Struct;

/// <summary>
/// The state the menu screens open with: the tab a sub-screen name selects, the character the
/// detail screen shows and the story the mission list starts at.
/// </summary>
public partial class SceneManager
{
    /// <summary>
    /// Set only through SetCharacterDetailData; nothing in this class clears it.
    /// </summary>
    public CharacterInventoryItem detailedCharacter;
    public CharacterDetailPrefab.TabType characterDetailInitialTab = CharacterDetailPrefab.TabType.Character;
    public Shield.Inventory.InventoryType inventoryInitialTab = Shield.Inventory.InventoryType.Character;
    public AccessoryScene.TabType accessoryInitialTab = AccessoryScene.TabType.Enhancement;
    public SelectMission.TabType selectMissionlInitialTab = SelectMission.TabType.Normal;
    public FriendListScene.TabType friendListInitiaTab = FriendListScene.TabType.FriendList;
    public Shield.Gacha.GachaMode gachaInitialMode = Shield.Gacha.GachaMode.Premium;

    /// <summary>Maps a sub-screen name to its scene and sets the tab it opens on.</summary>
    partial void SelectTab(ref string name)
    {
        // The plain detail name and the INFO name both select the Character tab.
        if (name == SceneName.CHARACTERDETAIL || name == SceneName.CHARACTERDETAILINFO)
        {
            characterDetailInitialTab = CharacterDetailPrefab.TabType.Character;
            name = SceneName.CHARACTERDETAIL;
            return;
        }
        if (name == SceneName.CHARACTERDETAILSKILL)
        {
            characterDetailInitialTab = CharacterDetailPrefab.TabType.Skill;
            name = SceneName.CHARACTERDETAIL;
            return;
        }
        if (name == SceneName.CHARACTERDETAILACCESSORY)
        {
            characterDetailInitialTab = CharacterDetailPrefab.TabType.Accessory;
            name = SceneName.CHARACTERDETAIL;
            return;
        }
        if (name == SceneName.INVENTORY || name == SceneName.INVENTORYACCESSORY || name == SceneName.INVENTORYITEM)
        {
            // For example, INVENTORYITEM gives the Material tab and plain INVENTORY gives the
            // Character tab.
            inventoryInitialTab = name == SceneName.INVENTORYACCESSORY ? Shield.Inventory.InventoryType.Accessory
                : name == SceneName.INVENTORYITEM ? Shield.Inventory.InventoryType.Material : Shield.Inventory.InventoryType.Character;
            name = SceneName.INVENTORY;
            return;
        }
        if (name == SceneName.ACCESSORY || name == SceneName.ACCESSORYENHANCEMENT)
        {
            // Plain ACCESSORY falls here, so it always opens on Enhancement.
            accessoryInitialTab = AccessoryScene.TabType.Enhancement;
            name = SceneName.ACCESSORY;
            return;
        }
        if (name == SceneName.ACCESSORYCRAFT || name == SceneName.ACCESSORYEQUIPMENT || name == SceneName.ACCESSORYEXTRACT)
        {
            accessoryInitialTab = name == SceneName.ACCESSORYCRAFT ? AccessoryScene.TabType.Craft
                : name == SceneName.ACCESSORYEQUIPMENT ? AccessoryScene.TabType.Equipment : AccessoryScene.TabType.Extract;
            name = SceneName.ACCESSORY;
            return;
        }
        if (name == SceneName.SELECTMISSION || name == SceneName.SELECTMISSIONNORMAL || name == SceneName.SELECTMISSIONEVENT)
        {
            // Any matched name except SELECTMISSIONEVENT, the plain name included, gives the
            // Normal tab.
            selectMissionlInitialTab = name == SceneName.SELECTMISSIONEVENT ? SelectMission.TabType.Event : SelectMission.TabType.Normal;
            name = SceneName.SELECTMISSION;
            return;
        }
        if (name == SceneName.FRIENDLIST || name == SceneName.FRIENDLISTREQUEST || name == SceneName.FRIENDLISTSEARCH)
        {
            friendListInitiaTab = name == SceneName.FRIENDLISTREQUEST ? FriendListScene.TabType.RequestedList
                : name == SceneName.FRIENDLISTSEARCH ? FriendListScene.TabType.Search : FriendListScene.TabType.FriendList;
            name = SceneName.FRIENDLIST;
            return;
        }
        if (name == SceneName.GACHA || name == SceneName.GACHANORMAL || name == SceneName.GACHATIME)
        {
            // Plain GACHA falls through both tests to Premium.
            gachaInitialMode = name == SceneName.GACHANORMAL ? Shield.Gacha.GachaMode.Normal
                : name == SceneName.GACHATIME ? Shield.Gacha.GachaMode.Time : Shield.Gacha.GachaMode.Premium;
            name = SceneName.GACHA;
            return;
        }
    }

    /// <summary>
    /// Replaces any earlier choice; the value stays until the next call.
    /// </summary>
    public void SetCharacterDetailData(CharacterInventoryItem character)
    {
        detailedCharacter = character;
    }

    /// <summary>
    /// The episode last started (PlayerPrefs "latestEpisodeId") with its chapter and part, or
    /// null when none is saved or it is not in the story tables.
    /// </summary>
    public StoryLinkManager.StorySet GetSavedStory()
    {
        // A missing key yields the empty-string default, which the next check turns into null.
        string episodeId = PlayerPrefs.GetString("latestEpisodeId", string.Empty);
        if (string.IsNullOrEmpty(episodeId))
        {
            return null;
        }
        Episode episode = StoryLinkManager.Instance.GetEpisodeById(episodeId);
        // An episode with no parent has no chapter to build a set from, so it counts as not found.
        if (episode == null || episode.parent == null)
        {
            return null;
        }
        // Arguments go grandparent, parent, episode. A parent with no parent of its own still
        // yields a set, with null as the first argument.
        return new StoryLinkManager.StorySet(episode.parent.parent, episode.parent, episode);
    }
}
