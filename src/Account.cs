/*
 * Holds the logged-in player's state on the client. SetUserData copies one user-data reply into
 * the fields. Currencies and stamina are UniRx reactive properties, so any subscriber redraws when
 * SetUserData writes a new value. The collection properties read through to the inventory and
 * friendList objects. Replacing either object therefore changes what those properties return.
 */
using System;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// The logged-in player's data: currencies and stamina as reactive values the UI subscribes to,
/// the inventory, the decks, gift box, friends, raid bosses and shop bundles.
/// </summary>
public class Account
{
    public string userId = string.Empty;
    public string nickname = string.Empty;
    public string userCode = string.Empty;

    public ReactiveProperty<int> level = new ReactiveProperty<int>(1);
    public ReactiveProperty<long> EXP = new ReactiveProperty<long>(0);

    public ReactiveProperty<int> AP = new ReactiveProperty<int>(0);
    public ReactiveProperty<int> BP = new ReactiveProperty<int>(0);
    /// <summary>
    /// Plain ints with no notification. SetUserData assigns them before AP and BP, so a subscriber
    /// that reacts to AP already reads the new cap.
    /// </summary>
    public int maxAP;
    public int maxBP;
    public ReactiveProperty<DateTime> maxAPExpectedDate = new ReactiveProperty<DateTime>(DateTime.Now);
    public ReactiveProperty<DateTime> maxBPExpectedDate = new ReactiveProperty<DateTime>(DateTime.Now);
    public Potion APPotion = new Potion();
    public Potion BPPotion = new Potion();

    public ReactiveProperty<long> gold = new ReactiveProperty<long>(0);
    public ReactiveProperty<int> gachaPoint = new ReactiveProperty<int>(0);
    public ReactiveProperty<int> freeStone = new ReactiveProperty<int>(0);
    public ReactiveProperty<int> cashStone = new ReactiveProperty<int>(0);
    public ReactiveProperty<int> raidPoint = new ReactiveProperty<int>(0);
    /// <summary>Money spent on stones so far, checked against the monthly purchase limit.</summary>
    public ReactiveProperty<int> cash = new ReactiveProperty<int>(0);
    public ReactiveProperty<DateTime> expectedNextTimeGachaDate = new ReactiveProperty<DateTime>(DateTime.Now);

    public int maxFriend;
    public int cost;
    public bool friendBadge;
    public bool raidBadge;
    public int tutorialProgress;
    public RentalCount rentalCount = new RentalCount();

    public Inventory inventory = new Inventory();
    public PartyInfo party = new PartyInfo();
    public Dictionary<string, Gift> GiftBox = new Dictionary<string, Gift>();
    public FriendList friendList = new FriendList();
    public ShopBundleList shopBundleList = new ShopBundleList();
    public Dictionary<string, Raidboss> Raidboss = new Dictionary<string, Raidboss>();

    public Dictionary<string, CharacterInventoryItem> CharacterInventory
    {
        get { return inventory.CharacterInventory; }
    }

    public Dictionary<string, AccessoryInventoryItem> AccessoryInventory
    {
        get { return inventory.AccessoryInventory; }
    }

    /// <summary>Keyed by templateId.</summary>
    public Dictionary<string, MaterialInventoryItem> MaterialInventory
    {
        get { return inventory.MaterialInventory; }
    }

    public List<FriendList.FriendInfo> FriendList
    {
        get { return friendList.friends; }
    }

    public List<FriendList.FriendInfo> RequestFriendList
    {
        get { return friendList.requests; }
    }

    public List<ShopBundleList.ItemData> ShopBundleList
    {
        get { return shopBundleList.getShopBundleList(); }
    }

    /// <summary>
    /// Free and paid stones together, as spent by the shop, gacha and continues.
    /// </summary>
    public int GetStone()
    {
        // A plain sum of the two reactive values. For example, 30 free and 120 paid stones give
        // 150.
        return freeStone.Value + cashStone.Value;
    }

    public void SetNickname(string nickname)
    {
        // A null argument becomes an empty string, so nickname is never null after this call.
        this.nickname = nickname ?? string.Empty;
    }

    public void SetUserData(CGetUserData data)
    {
        if (data == null)
        {
            return;
        }
        // A missing or empty nickname or userCode in the reply keeps the held value. Every numeric
        // field below is always overwritten, so a reply carrying default values sets them to zero.
        if (!string.IsNullOrEmpty(data.nickname))
        {
            SetNickname(data.nickname);
        }
        if (!string.IsNullOrEmpty(data.userCode))
        {
            userCode = data.userCode;
        }
        level.Value = data.level;
        EXP.Value = data.EXP;

        maxAP = data.maxAP;
        maxBP = data.maxBP;
        // The Value setter of a ReactiveProperty skips notification when the value is unchanged.
        // The forced notify makes stamina and its refill times fire on every sync even when they
        // are equal.
        AP.SetValueAndForceNotify(data.AP);
        BP.SetValueAndForceNotify(data.BP);
        maxAPExpectedDate.SetValueAndForceNotify(data.maxAPExpectedDate);
        maxBPExpectedDate.SetValueAndForceNotify(data.maxBPExpectedDate);
        // Null potions and a null rentalCount are replaced with fresh instances, so readers need
        // no null check.
        APPotion = data.APPotion ?? new Potion();
        BPPotion = data.BPPotion ?? new Potion();

        maxFriend = data.maxFriend;
        // The server's inventory capacities are stored on the inventory object, not on Account.
        inventory.characterInventoryMaxCount = data.characterInventoryCount;
        inventory.accessoryInventoryMaxCount = data.accessoryInventoryCount;

        freeStone.Value = data.freeStone;
        cashStone.Value = data.cashStone;
        gold.Value = data.gold;
        gachaPoint.Value = data.gachaPoint;
        raidPoint.Value = data.raidPoint;
        rentalCount = data.rentalCount ?? new RentalCount();
        cost = data.cost;

        friendBadge = data.friendBadge;
        raidBadge = data.raidBadge;
        tutorialProgress = data.tutorialProgress;
        expectedNextTimeGachaDate.Value = data.expectedNextTimeGachaDate;
    }

    /// <summary>
    /// Puts the server's copy of a raid boss in place of the held one, or adds it.
    /// </summary>
    public void ReplaceRaidboss(Raidboss raidboss)
    {
        // A null boss or id is ignored, since a null dictionary key would throw. The indexer then
        // overwrites an existing entry instead of throwing on a duplicate id as Add would.
        if (raidboss == null || raidboss.raidbossId == null)
        {
            return;
        }
        Raidboss[raidboss.raidbossId] = raidboss;
    }
}
