// Stand-in for the game's server: the in-memory player and the records sent on the wire (keys as the client reads them).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public class Potion
    {
        public int smallPotion;
        public int midPotion;
        public int largePotion;
    }

    public class Accessory
    {
        public string accessoryId;
        public string templateId;
        public int level = 1;
        public long EXP;
        public int HP;
        public int attackDamage;
        public int breakAttackDamage;
        public int criticalRate;
        public bool equipped;
        public bool isProtect;
        public string characterId = "";

        public void Recalc()
        {
            HP = 10 * level;
            attackDamage = 5 * level;
            breakAttackDamage = 3 * level;
            criticalRate = 1;
        }
    }

    public class Character
    {
        public string characterId;
        public string templateId;
        public int level = 1;
        public long exp;
        public int HP;
        public int attackDamage;
        public int breakAttackDamage;
        public int criticalRate = 5;
        public int skillLevel = 1;
        public int limitBreakCount;
        public int awakenCount;
        public int accessorySlot = 1;
        public bool isProtect;
        public Accessory[] accessories = new Accessory[1];

        public void Recalc()
        {
            HP = 100 + 12 * (level - 1) + 20 * limitBreakCount + 50 * awakenCount;
            attackDamage = 50 + 6 * (level - 1) + 10 * limitBreakCount + 25 * awakenCount;
            breakAttackDamage = 30 + 3 * (level - 1) + 5 * limitBreakCount;
            if (accessories.Length != accessorySlot) Array.Resize(ref accessories, accessorySlot);
        }

        public int MaxLevel() { return 30 + 5 * limitBreakCount + 10 * awakenCount; }
    }

    public class Material
    {
        public string itemId;
        public string templateId;
        public int count;
    }

    public class Reward
    {
        public string type;
        public string templateId;
        public string potionSize;
        public int amount;
    }

    /// <summary>What a gift and a received gift's history entry both hold.</summary>
    public class GiftContent
    {
        public string giftId;
        public string type;
        public string templateId = "";
        public string potionSize = "";
        public int amount;
        public string message = "";
    }

    public class Gift : GiftContent
    {
        public string creationDate;
        public string expirationDate;
    }

    public class ReceivedGift : GiftContent
    {
        public string receivedDate;
    }

    public class Raidboss
    {
        public string raidbossId;
        public string templateId;
        public int level;
        public int skillLevel = 1;
        public int enemyLevel;
        public int attackDamage;
        public int HP;
        public int maxHP;
        public string ownerUserCode;
        public string ownerNickname;
        public int maxBreakValue = 100;
        public bool requestedForHelp;
        public string raidbossType = "Normal";
        public string state = "InBattle";
        public string escapeDate;
    }

    public class Player
    {
        public const int APMinutes = 5, BPMinutes = 20;

        public string userId, userCode, deviceId, loginType, loginId, nickname, greeting = "";
        public int level = 1;
        public long EXP;
        public int AP, maxAP = 30, BP, maxBP = 3;
        public DateTime apAt = DateTime.Now, bpAt = DateTime.Now;
        public Potion APPotion = new Potion { smallPotion = 3, midPotion = 1 };
        public Potion BPPotion = new Potion { smallPotion = 3 };
        public int maxFriend = 50, characterInventoryCount = 100, accessoryInventoryCount = 100;
        public int freeStone = 100, cashStone, gachaPoint = 500, raidPoint, cost = 50, cash;
        public long gold = 10000;
        public int rentalFriend, rentalStranger;
        public int tutorialProgress;
        public DateTime nextTimeGacha = DateTime.Now;
        public DateTime lastLogin = DateTime.Now;

        public List<Character> characters = new List<Character>();
        public List<Accessory> accessories = new List<Accessory>();
        public List<Material> materials = new List<Material>();
        public string[][] decks = { new string[4], new string[4], new string[4] };
        public int mainDeck;
        public List<Gift> gifts = new List<Gift>();
        public List<ReceivedGift> history = new List<ReceivedGift>();
        public Dictionary<string, int> quests = new Dictionary<string, int>();
        public Dictionary<string, int> bonusCount = new Dictionary<string, int>();
        public Dictionary<string, DateTime> bonusDate = new Dictionary<string, DateTime>();
        public HashSet<string> friends = new HashSet<string>(), requests = new HashSet<string>();
        public Dictionary<string, int> achievementProps = new Dictionary<string, int>();
        public HashSet<string> achievementsReceived = new HashSet<string>();
        public List<string> raids = new List<string>();
        public Dictionary<string, int> bundlesBought = new Dictionary<string, int>();

        public Character Chara(string id) { return characters.FirstOrDefault(c => c.characterId == id); }
        public Accessory Acc(string id) { return accessories.FirstOrDefault(a => a.accessoryId == id); }

        /// <summary>AP and BP come back one point per interval up to the max.</summary>
        public void Regen()
        {
            DateTime now = DateTime.Now;
            Tick(ref AP, maxAP, ref apAt, APMinutes, now);
            Tick(ref BP, maxBP, ref bpAt, BPMinutes, now);
        }

        static void Tick(ref int value, int max, ref DateTime at, int minutes, DateTime now)
        {
            if (value >= max) { at = now; return; }
            int n = (int)((now - at).TotalMinutes / minutes);
            if (n <= 0) return;
            value = Math.Min(max, value + n);
            at = value >= max ? now : at.AddMinutes(n * minutes);
        }

        public DateTime MaxAPDate() { return AP >= maxAP ? DateTime.Now : apAt.AddMinutes((maxAP - AP) * APMinutes); }
        public DateTime MaxBPDate() { return BP >= maxBP ? DateTime.Now : bpAt.AddMinutes((maxBP - BP) * BPMinutes); }

        public void SpendAP(int n) { if (AP >= maxAP) apAt = DateTime.Now; AP = Math.Max(0, AP - n); }
        public void SpendBP(int n) { if (BP >= maxBP) bpAt = DateTime.Now; BP = Math.Max(0, BP - n); }

        /// <summary>Player EXP: the next level needs level * 100; a level up refills AP and raises its max.</summary>
        public void AddExp(long exp)
        {
            EXP += exp;
            while (EXP >= NextLevelExp && level < 200)
            {
                level++;
                maxAP++;
                AP = Math.Max(AP, maxAP);
            }
        }

        public long NextLevelExp { get { long s = 0; for (int l = 1; l <= level; l++) s += l * 100; return s; } }

        public int MaterialCount(string templateId)
        {
            var m = materials.FirstOrDefault(x => x.templateId == templateId);
            return m == null ? 0 : m.count;
        }
    }
}
