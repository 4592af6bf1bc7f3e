// Stand-in for the game's server: inventory, character, accessory, item, deck, gacha, gift and shop groups.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LitJson;

namespace GameServer
{
    public partial class Game
    {
        void RegisterItems()
        {
            // inventory
            On("inventory/getCharacterList", r => Need(r).characters.Cast<object>().ToList());
            On("inventory/getAccessoryList", r => Need(r).accessories.Cast<object>().ToList());
            On("inventory/getItemList", r => Need(r).materials.Where(m => m.count > 0).Cast<object>().ToList());
            On("inventory/extendInventory", r =>
            {
                Player p = Need(r);
                string type = r["inventoryType"];
                if (type != "character" && type != "accessory") throw new Fail("MissingParameter", "inventoryType");
                PayStone(p, 1);
                int count = type == "character" ? (p.characterInventoryCount += 5) : (p.accessoryInventoryCount += 5);
                return J("inventoryCount", count, "cashStone", p.cashStone, "freeStone", p.freeStone);
            });
            On("inventory/setProtect", r =>
            {
                Player p = Need(r);
                bool on = r["isProtect"] == "true";
                if (r["protectType"] == "character") OwnChara(p, Param(r, "id")).isProtect = on;
                else if (r["protectType"] == "accessory") OwnAcc(p, Param(r, "id")).isProtect = on;
                else throw new Fail("MissingParameter", "protectType");
                return J("id", r["id"], "isProtect", on);
            });

            // character
            On("character/getAccessoryListOfCharacter", r =>
            {
                Character c = OwnChara(Need(r), Param(r, "characterId"));
                return c.accessories.Select(a => a == null ? (object)new Dictionary<string, object>() : a).ToList();
            });
            On("character/sellCharacter", r =>
            {
                Player p = Need(r);
                var cs = Ids(r, "characterIds").Select(id => OwnChara(p, id)).ToList();
                if (cs.Any(c => c.isProtect)) throw new Fail("ProtectedCharacter", "A protected character cannot be sold");
                var off = new List<string>();
                foreach (Character c in cs)
                {
                    p.gold += 100 * c.level;
                    off.AddRange(RemoveCharacter(p, c));
                }
                return J("gold", p.gold, "unequippedAccessoryIds", off);
            });
            On("character/createCharacter", r =>
            {
                Player p = Need(r);
                var ts = Ids(r, "templateIds");
                CheckRoom(p, ts.Count, 0);
                return ts.Select(t => (object)NewCharacter(p, t)).ToList();
            });
            On("character/characterLimitBreak", r =>
            {
                Player p = Need(r);
                Character c = OwnChara(p, Param(r, "characterId"));
                if (c.limitBreakCount >= 4) throw new Fail("CannotLimitBreak", "The limit break is at its maximum");
                var mats = Materials(r, "materialItems");
                foreach (var m in mats) if (p.MaterialCount(m.Key) < m.Value) throw new Fail("NotEnoughMaterial", "Not enough material " + m.Key);
                PayGold(p, RankPrice(c.templateId, 1000, 3000, 5000, 7000, 10000) * mats.Count); // the client's LimitBreakGoldCalculator
                foreach (var m in mats) TakeMaterial(p, m.Key, m.Value);
                c.limitBreakCount++;
                c.Recalc();
                return Merge(c, "gold", p.gold);
            });
            Func<Req, bool, object> grow = (r, awaken) =>
            {
                Player p = Need(r);
                Character c = OwnChara(p, Param(r, "characterId"));
                var mats = Ids(r, "materialCharacterIds").Select(id => OwnChara(p, id)).ToList();
                if (mats.Contains(c) || mats.Count == 0) throw new Fail("MissingParameter", "materialCharacterIds");
                if (mats.Any(m => m.isProtect)) throw new Fail("ProtectedCharacter", "A protected character cannot be used");
                // The client's EnhanceGoldCalculator and TransmissionGoldCalculator.
                PayGold(p, (awaken ? RankPrice(c.templateId, 1000, 2000, 3000, 5000, 10000) : 200L * c.level) * mats.Count);
                var off = new List<string>();
                foreach (Character m in mats)
                {
                    off.AddRange(RemoveCharacter(p, m));
                    if (!awaken)
                    {
                        c.exp += 100 * m.level * (m.templateId == c.templateId ? 2 : 1);
                        if (m.templateId == c.templateId && c.skillLevel < 10) c.skillLevel++;
                    }
                }
                if (awaken)
                {
                    if (c.awakenCount >= 1) throw new Fail("CannotAwaken", "Already awakened");
                    c.awakenCount++;
                    c.accessorySlot = Math.Min(3, c.accessorySlot + 1);
                }
                while (c.level < c.MaxLevel() && c.exp >= 50L * c.level * c.level) c.level++;
                c.Recalc();
                return Merge(c, "gold", p.gold, "unequippedAccessoryIds", off);
            };
            On("character/enhanceCharacter", r => grow(r, false));
            On("character/awakenCharacter", r => grow(r, true));

            // accessory
            On("accessory/createAccessory", r =>
            {
                Player p = Need(r);
                var ts = Ids(r, "templateIds");
                CheckRoom(p, 0, ts.Count);
                return ts.Select(t => (object)NewAccessory(p, t)).ToList();
            });
            On("accessory/equipAccessory", r =>
            {
                Player p = Need(r);
                Character c = OwnChara(p, Param(r, "characterId"));
                Accessory a = OwnAcc(p, Param(r, "accessoryId"));
                int slot = r.Int("slotIndex", -1);
                if (slot < 0 || slot >= c.accessories.Length) throw new Fail("InvalidSlotIndex", "No slot " + slot);
                foreach (Character other in p.characters)
                    for (int i = 0; i < other.accessories.Length; i++) if (other.accessories[i] == a) other.accessories[i] = null;
                if (c.accessories[slot] != null) { c.accessories[slot].equipped = false; c.accessories[slot].characterId = ""; }
                c.accessories[slot] = a;
                a.equipped = true;
                a.characterId = c.characterId;
                return J("characterId", c.characterId, "accessoryId", a.accessoryId, "slotIndex", slot);
            });
            On("accessory/unequipAccessory", r =>
            {
                Player p = Need(r);
                Character c = OwnChara(p, Param(r, "characterId"));
                int slot = r.Int("slotIndex", -1);
                if (slot < 0 || slot >= c.accessories.Length || c.accessories[slot] == null) throw new Fail("InvalidSlotIndex", "Nothing in slot " + slot);
                c.accessories[slot].equipped = false;
                c.accessories[slot].characterId = "";
                c.accessories[slot] = null;
                return J("characterId", c.characterId, "slotIndex", slot);
            });
            On("accessory/sellAccessory", r =>
            {
                Player p = Need(r);
                var accs = Ids(r, "accessoryIds").Select(id => OwnAcc(p, id)).ToList();
                if (accs.Any(a => a.isProtect)) throw new Fail("ProtectedAccessory", "A protected accessory cannot be sold");
                foreach (Accessory a in accs) { p.gold += 50; RemoveAccessory(p, a); }
                return J("gold", p.gold);
            });
            On("accessory/extractItemFromAccessory", r =>
            {
                Player p = Need(r);
                Accessory a = OwnAcc(p, Param(r, "accessoryId"));
                RemoveAccessory(p, a);
                return Merge(AddMaterial(p, MaterialTemplates[rnd.Next(MaterialTemplates.Length)], 1 + a.level / 5), "isHighExtract", false);
            });
            On("accessory/craftAccessory", r =>
            {
                Player p = Need(r);
                string t = Param(r, "templateId");
                var mats = Materials(r, "materialItems");
                foreach (var m in mats) if (p.MaterialCount(m.Key) < m.Value) throw new Fail("NotEnoughMaterial", "Not enough material " + m.Key);
                CheckRoom(p, 0, 1);
                PayGold(p, 50000 + 10000L * Rank("AccessoryData", t)); // the client's AccessoryCraftMaterialThumbnail
                foreach (var m in mats) TakeMaterial(p, m.Key, m.Value);
                return Merge(NewAccessory(p, t), "gold", p.gold);
            });
            On("accessory/enhanceAccessory", r =>
            {
                Player p = Need(r);
                Accessory a = OwnAcc(p, Param(r, "accessoryId"));
                var mats = Ids(r, "materialAccessoryIds").Select(id => OwnAcc(p, id)).ToList();
                if (mats.Contains(a) || mats.Count == 0) throw new Fail("MissingParameter", "materialAccessoryIds");
                PayGold(p, 200L * a.level * mats.Sum(m => Rank("AccessoryData", m.templateId))); // the client's AccessoryEnhancementResult price
                foreach (Accessory m in mats) { a.EXP += 100 * m.level; RemoveAccessory(p, m); }
                while (a.level < 20 && a.EXP >= 100L * a.level) a.level++;
                a.Recalc();
                return Merge(a, "gold", p.gold);
            });

            // item
            On("item/createItem", r =>
            {
                Player p = Need(r);
                var made = Materials(r, "items").Select(m => (object)AddMaterial(p, m.Key, m.Value)).ToList();
                if (made.Count == 0) throw new Fail("MissingParameter", "items");
                return made;
            });
            On("item/sellItem", r =>
            {
                Player p = Need(r);
                var mats = Materials(r, "items");
                foreach (var m in mats) if (p.MaterialCount(m.Key) < m.Value) throw new Fail("NotEnoughMaterial", "Not enough material " + m.Key);
                foreach (var m in mats) { TakeMaterial(p, m.Key, m.Value); p.gold += 10L * m.Value; }
                return J("gold", p.gold);
            });

            // deck
            On("deck/getDeck", r =>
            {
                Player p = Need(r);
                int index = r.Int("deckIndex");
                if (index < 0 || index >= p.decks.Length) throw new Fail("InvalidDeckIndex", "No deck " + index);
                var chars = p.decks[index].Select(id => id == null || p.Chara(id) == null
                    ? (object)J("characterId", "", "templateId", "") : p.Chara(id)).ToList();
                return J("isMainDeck", index == p.mainDeck, "deckIndex", index, "characters", chars);
            });
            On("deck/saveAllDeck", r =>
            {
                Player p = Need(r);
                JsonData decks = JsonMapper.ToObject(Param(r, "decks"));
                int main = r.Int("mainDeckIndex");
                if (main < 0 || main >= p.decks.Length) throw new Fail("InvalidDeckIndex", "No deck " + main);
                var next = new string[p.decks.Length][];
                for (int i = 0; i < next.Length; i++)
                {
                    next[i] = new string[4];
                    for (int j = 0; i < decks.Count && j < decks[i].Count && j < 4; j++)
                    {
                        string id = decks[i][j] == null ? null : decks[i][j].ToString();
                        if (string.IsNullOrEmpty(id)) continue;
                        OwnChara(p, id);
                        next[i][j] = id;
                    }
                }
                if (next[main].All(id => id == null)) throw new Fail("EmptyMainDeck", "The main deck is empty");
                p.decks = next;
                p.mainDeck = main;
                return J("mainDeckIndex", main);
            });

            // gacha
            On("gacha/premiumGacha", r => Premium(Need(r), 1, 5));
            On("gacha/elevenPremiumGacha", r => Premium(Need(r), 11, 50));
            On("gacha/normalGacha", r =>
            {
                Player p = Need(r);
                // As many draws as the points pay for, at most 10 (what the client offers).
                int count = Math.Min(10, p.gachaPoint / 200);
                if (count == 0) throw new Fail("NotEnoughGachaPoint", "Not enough gacha points");
                CheckRoom(p, count, 0);
                p.gachaPoint -= 200 * count;
                return J("gachaPoint", p.gachaPoint, "characters", Enumerable.Range(0, count).Select(i => NewCharacter(p, RandomCharacterTemplate())).ToList());
            });
            On("gacha/timeGacha", r =>
            {
                Player p = Need(r);
                if (DateTime.Now < p.nextTimeGacha) throw new Fail("NotYetTimeGacha", "The free draw is not ready");
                CheckRoom(p, 1, 0);
                p.nextTimeGacha = DateTime.Now.AddMinutes(TimeGachaMinutes);
                return J("character", NewCharacter(p, RandomCharacterTemplate()), "expectedNextTimeGachaDate", D(p.nextTimeGacha));
            });

            // gift
            On("gift/getGiftBox", r => Need(r).gifts.Cast<object>().ToList());
            On("gift/getGiftHistory", r => Need(r).history.OrderByDescending(h => h.receivedDate).Cast<object>().ToList());
            On("gift/receiveGift", r =>
            {
                Player p = Need(r);
                string id = Param(r, "giftId");
                Gift g = p.gifts.FirstOrDefault(x => x.giftId == id);
                if (g == null) throw new Fail("NoSuchGift", "No gift " + id);
                Receive(p, g);
                return J("giftId", id, "received", new[] { id });
            });
            On("gift/receiveAllGift", r =>
            {
                Player p = Need(r);
                var got = new List<string>();
                var kept = new List<string>();
                foreach (Gift g in p.gifts.ToList())
                {
                    try { Receive(p, g); got.Add(g.giftId); }
                    catch (Fail) { kept.Add(g.giftId); }
                }
                return J("received", got, "unreceived", kept);
            });

            // shop
            On("shop/buyStone", r =>
            {
                Player p = Need(r);
                string receipt = Param(r, "receipt");
                string productId = "stone10";
                int quantity = 10;
                try
                {
                    JsonData d = JsonMapper.ToObject(receipt);
                    if (((System.Collections.IDictionary)d).Contains("productId")) productId = d["productId"].ToString();
                }
                catch (Exception) { }
                int n;
                if (int.TryParse(new string(productId.Where(char.IsDigit).ToArray()), out n) && n > 0) quantity = n;
                p.cashStone += quantity;
                p.cash += Price(productId, quantity * 100);
                return J("cashStone", p.cashStone, "purchaseData", J("transactionId", NewId(), "productId", productId,
                    "purchaseDate", DateTimeOffset.Now.ToUnixTimeMilliseconds(), "quantity", quantity));
            });
            On("shop/getBundleShopItemList", r =>
            {
                Player p = Need(r);
                return Bundles().Select(b => (object)Merge(b, "boughtCount", Bought(p, (string)b["bundleShopItemId"]))).ToList();
            });
            On("shop/buyBundleShopItem", r =>
            {
                Player p = Need(r);
                string id = Param(r, "bundleShopItemId");
                var b = Bundles().FirstOrDefault(x => (string)x["bundleShopItemId"] == id);
                if (b == null) throw new Fail("NoSuchBundle", "No bundle " + id);
                int bought = Bought(p, id);
                if ((int)b["buyLimit"] > 0 && bought >= (int)b["buyLimit"]) throw new Fail("BuyLimitExceeded", "Sold out");
                int price = (int)b["price"];
                if ((string)b["buyType"] == "gold") PayGold(p, price); else PayStone(p, price);
                p.bundlesBought[id] = ++bought;
                var gifts = ((List<Reward>)b["itemList"]).Select(rw => AddGift(p, GiftTypeOf(rw.type), rw.templateId, rw.potionSize, rw.amount, (string)b["productName"])).ToList();
                return J("boughtCount", bought, "freeStone", p.freeStone, "cashStone", p.cashStone, "gold", p.gold,
                    "gachaPoint", p.gachaPoint, "raidPoint", p.raidPoint, "gifts", gifts);
            });
            On("shop/getCumulativePurchasedCash", r => J("cash", Need(r).cash));
        }

        /// <summary>What a store product costs (InAppProductData's price), for the cumulative cash the age limit checks.</summary>
        static int Price(string productId, int fallback)
        {
            string file = ResourcesDir == null ? null : Path.Combine(ResourcesDir, "data", "InAppProductData.json");
            if (file == null || !File.Exists(file)) return fallback;
            string row = File.ReadAllLines(file).FirstOrDefault(l => l.Contains("\"productId\":\"" + productId + "\""));
            Match m = row == null ? null : Regex.Match(row, "\"price\"\\s*:\\s*([0-9]+)");
            return m != null && m.Success ? int.Parse(m.Groups[1].Value) : fallback;
        }

        /// <summary>A template's rank in a table (CharacterData, AccessoryData): 1 (N), 2 (R), 3 (SR), 4 (SSR), 5 (UR), as the client's CardRank.</summary>
        static int Rank(string table, string templateId)
        {
            string file = ResourcesDir == null ? null : Path.Combine(ResourcesDir, "data", table + ".json");
            JsonData rows = file != null && File.Exists(file) ? JsonMapper.ToObject(File.ReadAllText(file)) : null;
            for (int i = 0; rows != null && i < rows.Count; i++)
                if (rows[i]["templateId"].ToString() == templateId)
                    return 1 + Math.Max(0, Array.IndexOf(new[] { "N", "R", "SR", "SSR", "UR" }, rows[i]["rank"].ToString()));
            return 1;
        }

        /// <summary>A price by the card's rank, N to UR, as the client's gold calculators show it.</summary>
        static long RankPrice(string templateId, params long[] prices) { return prices[Rank("CharacterData", templateId) - 1]; }

        static int Bought(Player p, string id) { int n; p.bundlesBought.TryGetValue(id, out n); return n; }

        List<Dictionary<string, object>> Bundles()
        {
            return new List<Dictionary<string, object>> {
                J("bundleShopItemId", "bundle-starter", "productName", "Starter pack", "buyType", "stone", "price", 10,
                  "iconImagePath", "bundle_starter", "buyLimit", 1, "endDate", D(DateTime.Today.AddDays(30)),
                  "itemList", new List<Reward> { new Reward { type = "Gold", amount = 10000 }, new Reward { type = "GachaPoint", amount = 200 },
                      new Reward { type = "Item", templateId = MaterialTemplates[0], amount = 3 } }),
                J("bundleShopItemId", "bundle-potion", "productName", "Potion set", "buyType", "gold", "price", 3000,
                  "iconImagePath", "bundle_potion", "buyLimit", 0, "endDate", D(DateTime.Today.AddDays(365)),
                  "itemList", new List<Reward> { new Reward { type = "APPotion", potionSize = "SmallPotion", amount = 2 },
                      new Reward { type = "BPPotion", potionSize = "SmallPotion", amount = 1 } }) };
        }

        object Premium(Player p, int count, int stones)
        {
            CheckRoom(p, count, 0);
            PayStone(p, stones);
            var got = Enumerable.Range(0, count).Select(i => NewCharacter(p, RandomCharacterTemplate())).ToList();
            return J("freeStone", p.freeStone, "cashStone", p.cashStone, "inventory", got);
        }

        /// <summary>Applies a gift. Characters and accessories get the IDs the client makes for them: giftId + index.</summary>
        void Receive(Player p, Gift g)
        {
            switch (g.type)
            {
                case "character":
                    CheckRoom(p, g.amount, 0);
                    for (int i = 0; i < g.amount; i++) NewCharacter(p, g.templateId, g.giftId + i);
                    break;
                case "accessory":
                    CheckRoom(p, 0, g.amount);
                    for (int i = 0; i < g.amount; i++) NewAccessory(p, g.templateId, g.giftId + i);
                    break;
                case "item": AddMaterial(p, g.templateId, g.amount); break;
                case "gold": p.gold += g.amount; break;
                case "gachaPoint": p.gachaPoint += g.amount; break;
                case "cashStone": p.cashStone += g.amount; break;
                case "freeStone": p.freeStone += g.amount; break;
                case "raidPoint": p.raidPoint += g.amount; break;
                case "APPotion":
                case "BPPotion":
                    Potion pot = g.type == "APPotion" ? p.APPotion : p.BPPotion;
                    switch ((g.potionSize ?? "").ToLower())
                    {
                        case "largepotion": pot.largePotion += g.amount; break;
                        case "midpotion": pot.midPotion += g.amount; break;
                        default: pot.smallPotion += g.amount; break;
                    }
                    break;
            }
            p.gifts.Remove(g);
            p.history.Add(new ReceivedGift { giftId = g.giftId, type = g.type, templateId = g.templateId, potionSize = g.potionSize,
                amount = g.amount, message = g.message, receivedDate = D(DateTime.Now) });
        }

        /// <summary>An object's public fields (or a dictionary's entries) plus some more keys.</summary>
        static Dictionary<string, object> Merge(object o, params object[] kv)
        {
            var map = new Dictionary<string, object>();
            var dict = o as Dictionary<string, object>;
            if (dict != null) foreach (var e in dict) map[e.Key] = e.Value;
            else foreach (var f in o.GetType().GetFields()) map[f.Name] = f.GetValue(o);
            foreach (var e in J(kv)) map[e.Key] = e.Value;
            return map;
        }
    }
}
