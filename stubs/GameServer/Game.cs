// Stand-in for the game's server: the action handlers, one per /plugin/logicServer/<group>/<action> path.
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
        public static string ResourcesDir;
        public static bool Maintenance = Environment.GetEnvironmentVariable("GAMESERVER_MAINTENANCE") == "1";
        public static bool SkipTutorial = Environment.GetEnvironmentVariable("GAMESERVER_SKIP_TUTORIAL") == "1";
        /// <summary>The tutorial step a new account starts at when the tutorial is not skipped (0: from the start).</summary>
        public static int TutorialStart;
        /// <summary>The card inventory's size a new account starts with (GAMESERVER_CARD_SLOTS; a test may start it full).</summary>
        public static int CharacterInventoryStart = int.TryParse(Environment.GetEnvironmentVariable("GAMESERVER_CARD_SLOTS"), out int slots) ? slots : 100;
        /// <summary>The gold a new account starts with (GAMESERVER_GOLD).</summary>
        public static long GoldStart = long.TryParse(Environment.GetEnvironmentVariable("GAMESERVER_GOLD"), out long gold) ? gold : 10000;
        /// <summary>A raid boss appears after every won story mission (else one time in four).</summary>
        public static bool RaidbossAlways = Environment.GetEnvironmentVariable("GAMESERVER_RAIDBOSS_ALWAYS") == "1";
        /// <summary>The AP a new account starts with (GAMESERVER_AP; else the max), e.g. 0 to meet the AP shortage at the first mission.</summary>
        public static int StartAP = int.TryParse(Environment.GetEnvironmentVariable("GAMESERVER_AP"), out int ap) ? ap : -1;
        /// <summary>A new account starts with a friend request from the first computer player (GAMESERVER_FRIEND_REQUEST=1).</summary>
        public static bool FriendRequest = Environment.GetEnvironmentVariable("GAMESERVER_FRIEND_REQUEST") == "1";

        // Template keys of the game's tables (characters 1xxxxx, accessories 8xxxxx, materials 6xxxxx, raid bosses 7xxxxx).
        public static string[] CharacterTemplates = { "100001", "100002", "100003", "100004", "100005", "100006" };
        public static string[] AccessoryTemplates = { "800001", "800002", "800003" };
        public static string[] MaterialTemplates = { "600000", "600001", "600005" };
        public static string[] RaidbossTemplates = { "700001" };
        const int TimeGachaMinutes = 240;

        /// <summary>This server's own address (http://127.0.0.1:port): its pages' URLs start with it.</summary>
        public string Origin = "";
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        readonly Dictionary<string, Raidboss> raidbosses = new Dictionary<string, Raidboss>();
        readonly Dictionary<string, string> missions = new Dictionary<string, string>();
        readonly Dictionary<string, Func<Req, object>> actions = new Dictionary<string, Func<Req, object>>();
        readonly Random rnd = new Random();
        long idCounter = 0x5f000000L;
        static string[] AchievementIds = new string[0];

        public class Req
        {
            public string Action;
            public Dictionary<string, string> Form;
            public Player P;
            public string this[string key] { get { string v; return Form.TryGetValue(key, out v) ? v : null; } }
            public int Int(string key, int def = 0) { int v; return int.TryParse(this[key], out v) ? v : def; }
        }

        /// <summary>An error reply: the client reads status as the code and result[i].message.</summary>
        public class Fail : Exception
        {
            public string Code;
            public Fail(string code, string message) : base(message) { Code = code; }
        }

        public Game()
        {
            RegisterUser();
            RegisterCommon();
            RegisterItems();
            RegisterPlay();
            for (int i = 0; i < 3; i++)
            {
                Player npc = CreatePlayer(new[] { "Ally", "Rin", "Kaito" }[i], "npc", "npc" + i);
                npc.level = 10 + 7 * i;
                npc.tutorialProgress = 7;
                npc.greeting = "Hello!";
            }
        }

        void On(string path, Func<Req, object> handler) { actions["/plugin/logicServer/" + path] = handler; }

        public string Handle(string path, Dictionary<string, string> form, string body, string signature)
        {
            Func<Req, object> handler;
            var req = new Req { Action = path, Form = form };
            try
            {
                if (!actions.TryGetValue(path, out handler)) throw new Fail("NotProtocol", "Unknown action " + path);
                string key = req["sessionKey"];
                string uid;
                if (key != null && sessions.TryGetValue(key, out uid)) req.P = players[uid];
                if (req.P != null)
                {
                    req.P.Regen();
                    if (signature != null && signature != Program.Sign(req.P.userId, body))
                        Console.WriteLine("  warning: signature does not match for user " + req.P.userId);
                }
                object result = handler(req);
                var list = result as System.Collections.IList;
                if (list == null) list = new List<object> { result ?? new Dictionary<string, object>() };
                return JsonMapper.ToJson(new Dictionary<string, object> { { "status", "ok" }, { "result", list } });
            }
            catch (Fail f)
            {
                Console.WriteLine("  -> " + f.Code + ": " + f.Message);
                string field = f.Code == "MissingParameter" ? "param" : "message";
                return JsonMapper.ToJson(new Dictionary<string, object> {
                    { "status", f.Code }, { "result", new List<object> { new Dictionary<string, object> { { field, f.Message } } } } });
            }
            catch (Exception e)
            {
                Console.WriteLine("  -> SystemError: " + e);
                return JsonMapper.ToJson(new Dictionary<string, object> {
                    { "status", "SystemError" }, { "result", new List<object> { new Dictionary<string, object> { { "message", e.Message } } } } });
            }
        }

        // ---- helpers ----

        static Dictionary<string, object> J(params object[] kv)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i + 1 < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
            return d;
        }

        static string D(DateTime t) { return t.ToString("yyyy-MM-dd'T'HH:mm:ss"); }

        string NewId() { return (++idCounter).ToString("x8") + rnd.Next().ToString("x8").PadLeft(8, '0') + rnd.Next().ToString("x8").PadLeft(8, '0'); }

        static Player Need(Req r)
        {
            if (r.P == null) throw new Fail("ExpiredSessionKey", "The session key is not valid; log in again.");
            return r.P;
        }

        static string Param(Req r, string key)
        {
            string v = r[key];
            if (string.IsNullOrEmpty(v)) throw new Fail("MissingParameter", key);
            return v;
        }

        static List<string> Ids(Req r, string key)
        {
            string v = r[key];
            if (string.IsNullOrEmpty(v)) return new List<string>();
            JsonData d = JsonMapper.ToObject(v);
            var list = new List<string>();
            if (d.IsArray) for (int i = 0; i < d.Count; i++) list.Add(d[i].ToString());
            else list.Add(d.ToString());
            return list;
        }

        /// <summary>Material lists arrive as JSON arrays of {templateId, count} (spaces sent as '+').</summary>
        static List<KeyValuePair<string, int>> Materials(Req r, string key)
        {
            var list = new List<KeyValuePair<string, int>>();
            string v = r[key];
            if (string.IsNullOrEmpty(v)) return list;
            JsonData d = JsonMapper.ToObject(v);
            for (int i = 0; i < d.Count; i++)
            {
                JsonData m = d[i];
                var keys = (System.Collections.IDictionary)m;
                string t = keys.Contains("templateId") && m["templateId"] != null ? m["templateId"].ToString() : null;
                int c = keys.Contains("count") && m["count"] != null ? int.Parse(m["count"].ToString()) : 1;
                if (t != null) list.Add(new KeyValuePair<string, int>(t, c));
            }
            return list;
        }

        Player CreatePlayer(string nickname, string loginType, string loginId)
        {
            var p = new Player
            {
                userId = NewId(),
                userCode = rnd.Next(100000000, 999999999).ToString(),
                deviceId = Guid.NewGuid().ToString("N"),
                loginType = loginType,
                nickname = nickname,
                tutorialProgress = SkipTutorial ? 7 : TutorialStart,
                // The tutorial's limit break of its leader's UR card costs 20000.
                characterInventoryCount = CharacterInventoryStart, gold = SkipTutorial ? GoldStart : GoldStart * 3,
            };
            p.loginId = loginType == "none" ? p.deviceId : loginId;
            p.AP = StartAP >= 0 ? Math.Min(StartAP, p.maxAP) : p.maxAP;
            p.BP = p.maxBP;
            // In the tutorial, whose steps name the rows to tap: "card1" to "card4". Its inventories sort
            // by rank, then obtain order (the ids), and pick fixed rows: the deck holds only its leader,
            // card1 (UR, row 0: the enhanced and limit-broken card); the deck edit adds rows 1-3 (the
            // tutorial gacha's best); the enhancement takes rows 4-8 (the gacha's spare R cards, then card2-3, N).
            bool tutorial = !SkipTutorial && loginType != "npc";
            for (int i = 0; i < 4; i++)
            {
                Character c = NewCharacter(p, CharacterTemplates[tutorial ? (i == 0 ? 4 : 0) : i], SkipTutorial ? null : "card" + (i + 1));
                if (!tutorial || i == 0) p.decks[0][i] = c.characterId;
            }
            // Past the tutorial: two spare cards outside the deck, a pair of the deck's second (R) card
            // (enhancement, limit break and transmission, which takes a card of the same kind), with
            // ids unique within the player: "spare1", "spare2".
            for (int i = 0; SkipTutorial && i < 2; i++) NewCharacter(p, CharacterTemplates[1], "spare" + (i + 1));
            // Two accessories with ids unique within the player: "accessory1", "accessory2".
            for (int i = 0; i < 2; i++) NewAccessory(p, AccessoryTemplates[i], "accessory" + (i + 1));
            AddMaterial(p, MaterialTemplates[0], 5);
            AddMaterial(p, MaterialTemplates[1], 3);
            AddGift(p, "freeStone", null, null, 50, "Welcome");
            AddGift(p, "gold", null, null, 5000, "Welcome");
            if (FriendRequest && loginType != "npc") p.requests.Add(players.Values.First(x => x.loginType == "npc").userId);
            players[p.userId] = p;
            return p;
        }

        Character NewCharacter(Player p, string templateId, string id = null)
        {
            var c = new Character { characterId = id ?? NewId(), templateId = templateId };
            c.Recalc();
            p.characters.Add(c);
            return c;
        }

        Accessory NewAccessory(Player p, string templateId, string id = null)
        {
            var a = new Accessory { accessoryId = id ?? NewId(), templateId = templateId };
            a.Recalc();
            p.accessories.Add(a);
            return a;
        }

        Material AddMaterial(Player p, string templateId, int count)
        {
            Material m = p.materials.FirstOrDefault(x => x.templateId == templateId);
            if (m == null) p.materials.Add(m = new Material { itemId = NewId(), templateId = templateId });
            m.count = Math.Max(0, m.count + count);
            return m;
        }

        void TakeMaterial(Player p, string templateId, int count)
        {
            if (p.MaterialCount(templateId) < count) throw new Fail("NotEnoughMaterial", "Not enough material " + templateId);
            AddMaterial(p, templateId, -count);
        }

        Gift AddGift(Player p, string type, string templateId, string potionSize, int amount, string message)
        {
            var g = new Gift
            {
                giftId = NewId(), type = type, templateId = templateId ?? "", potionSize = potionSize ?? "", amount = amount,
                message = message, creationDate = D(DateTime.Now), expirationDate = D(DateTime.Now.AddDays(30)),
            };
            p.gifts.Add(g);
            return g;
        }

        static void PayGold(Player p, long gold)
        {
            if (p.gold < gold) throw new Fail("NotEnoughGold", "Not enough gold");
            p.gold -= gold;
        }

        /// <summary>Free stones are spent before paid ones.</summary>
        static void PayStone(Player p, int stones)
        {
            if (p.freeStone + p.cashStone < stones) throw new Fail("NotEnoughStone", "Not enough stones");
            int free = Math.Min(p.freeStone, stones);
            p.freeStone -= free;
            p.cashStone -= stones - free;
        }

        static Character OwnChara(Player p, string id)
        {
            Character c = p.Chara(id);
            if (c == null) throw new Fail("NoSuchCharacter", "No character " + id);
            return c;
        }

        static Accessory OwnAcc(Player p, string id)
        {
            Accessory a = p.Acc(id);
            if (a == null) throw new Fail("NoSuchAccessory", "No accessory " + id);
            return a;
        }

        static void CheckRoom(Player p, int characters, int accessories)
        {
            if (p.characters.Count + characters > p.characterInventoryCount || p.accessories.Count + accessories > p.accessoryInventoryCount)
                throw new Fail("AlreadyFullInventory", "The inventory is full");
        }

        /// <summary>Takes a character away with its accessories; returns the IDs of the accessories taken off.</summary>
        static List<string> RemoveCharacter(Player p, Character c)
        {
            var off = new List<string>();
            foreach (Accessory a in c.accessories.Where(x => x != null))
            {
                a.equipped = false;
                a.characterId = "";
                off.Add(a.accessoryId);
            }
            p.characters.Remove(c);
            foreach (string[] deck in p.decks)
                for (int i = 0; i < deck.Length; i++) if (deck[i] == c.characterId) deck[i] = null;
            return off;
        }

        static void RemoveAccessory(Player p, Accessory a)
        {
            foreach (Character c in p.characters)
                for (int i = 0; i < c.accessories.Length; i++) if (c.accessories[i] == a) c.accessories[i] = null;
            p.accessories.Remove(a);
        }

        string RandomCharacterTemplate() { return CharacterTemplates[rnd.Next(CharacterTemplates.Length)]; }

        /// <summary>Takes the template keys (each row's first key) from the game's tables in src/Resources/data when they are there.</summary>
        public static void LoadTables()
        {
            CharacterTemplates = Keys("CharacterData", "templateId", CharacterTemplates);
            AccessoryTemplates = Keys("AccessoryData", "templateId", AccessoryTemplates);
            MaterialTemplates = Keys("MaterialItemData", "templateId", MaterialTemplates);
            string[] enemies = Keys("EnemyData", "templateId", RaidbossTemplates);
            if (!enemies.Contains(RaidbossTemplates[0])) RaidbossTemplates = enemies.Take(1).ToArray();
            AchievementIds = Keys("AchievementTableData", "achievementId", new string[0]);
        }

        // The rows' own keys: the key that starts a row, not the ones nested in it.
        static string[] Keys(string table, string key, string[] fallback)
        {
            if (ResourcesDir == null) return fallback;
            string dir = Path.Combine(ResourcesDir, "data");
            if (!Directory.Exists(dir)) return fallback;
            var ids = new List<string>();
            foreach (string f in Directory.GetFiles(dir, table + ".json"))
            {
                JsonData rows = JsonMapper.ToObject(File.ReadAllText(f));
                for (int r = 0; r < rows.Count; r++)
                    if (rows[r].Keys.Contains(key) && !ids.Contains(rows[r][key].ToString())) ids.Add(rows[r][key].ToString());
            }
            return ids.Count > 0 ? ids.ToArray() : fallback;
        }

        public Dictionary<string, object> UserData(Player p)
        {
            return J("userId", p.userId, "nickname", p.nickname, "userCode", p.userCode, "level", p.level, "EXP", p.EXP,
                "AP", p.AP, "BP", p.BP, "maxAP", p.maxAP, "maxBP", p.maxBP, "APPotion", p.APPotion, "BPPotion", p.BPPotion,
                "maxAPExpectedDate", D(p.MaxAPDate()), "maxBPExpectedDate", D(p.MaxBPDate()),
                "maxFriend", p.maxFriend, "characterInventoryCount", p.characterInventoryCount, "accessoryInventoryCount", p.accessoryInventoryCount,
                "freeStone", p.freeStone, "cashStone", p.cashStone, "gold", p.gold,
                "rentalCount", J("friend", p.rentalFriend, "stranger", p.rentalStranger),
                "gachaPoint", p.gachaPoint, "raidPoint", p.raidPoint, "cost", p.cost,
                "friendBadge", p.requests.Count > 0, "raidBadge", p.raids.Any(id => raidbosses[id].state == "InBattle"),
                "tutorialProgress", p.tutorialProgress, "expectedNextTimeGachaDate", D(p.nextTimeGacha));
        }

        Dictionary<string, object> FriendInfo(Player f)
        {
            string leaderId = f.decks[f.mainDeck].FirstOrDefault(id => id != null);
            Character leader = leaderId != null ? f.Chara(leaderId) : f.characters.FirstOrDefault();
            return J("userCode", f.userCode, "nickname", f.nickname, "level", f.level, "greeting", f.greeting,
                "lastLoginDate", D(f.lastLogin), "lastRentalDate", D(DateTime.Now.AddDays(-1)), "leaderCharacter", leader);
        }

        Player ByCode(string userCode)
        {
            Player f = players.Values.FirstOrDefault(x => x.userCode == userCode);
            if (f == null) throw new Fail("UserNotFound", "No user " + userCode);
            return f;
        }
    }
}
