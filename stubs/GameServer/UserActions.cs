// Stand-in for the game's server: user, common and attendance groups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Game
    {
        readonly Dictionary<string, Player> deviceChangeKeys = new Dictionary<string, Player>();

        void RegisterUser()
        {
            Func<Req, object> create = r =>
            {
                string nickname = Param(r, "nickname");
                string type = r["loginType"] ?? "none";
                string loginId = r["loginId"] ?? "";
                if (type != "none" && players.Values.Any(x => x.loginType == type && x.loginId == loginId))
                    throw new Fail("AlreadyExistsUser", "A user already exists for this login");
                Player p = CreatePlayer(nickname, type, loginId);
                return J("userId", p.userId, "deviceId", p.deviceId, "nickname", p.nickname, "userCode", p.userCode);
            };
            On("user/createUser", create);
            On("user/createAccount", create);
            On("user/login", r =>
            {
                string type = r["loginType"] ?? "none";
                string loginId = r["loginId"];
                if (string.IsNullOrEmpty(loginId)) throw new Fail("UserNotFound", "No login id");
                Player p = players.Values.FirstOrDefault(x => x.loginId == loginId && (x.loginType == type || type == "none" && x.deviceId == loginId))
                    ?? players.Values.FirstOrDefault(x => x.deviceId == loginId || x.userId == loginId);
                if (p == null) throw new Fail("UserNotFound", "No user for this login");
                string key = Guid.NewGuid().ToString("N");
                foreach (var old in sessions.Where(s => s.Value == p.userId).Select(s => s.Key).ToList()) sessions.Remove(old);
                sessions[key] = p.userId;
                p.lastLogin = DateTime.Now;
                return J("userId", p.userId, "sessionKey", key, "userCode", p.userCode, "nickname", p.nickname);
            });
            On("user/getUserData", r => UserData(Need(r)));
            On("user/getUserStamina", r =>
            {
                Player p = Need(r);
                return J("AP", p.AP, "maxAP", p.maxAP, "BP", p.BP, "maxBP", p.maxBP,
                    "maxAPExpectedDate", D(p.MaxAPDate()), "maxBPExpectedDate", D(p.MaxBPDate()));
            });
            On("user/chargeAP", r =>
            {
                Player p = Need(r);
                Charge(p, p.APPotion, r["chargeType"], p.maxAP, ref p.AP);
                return J("AP", p.AP, "maxAPExpectedDate", D(p.MaxAPDate()), "APPotion", p.APPotion, "cashStone", p.cashStone, "freeStone", p.freeStone);
            });
            On("user/chargeBP", r =>
            {
                Player p = Need(r);
                Charge(p, p.BPPotion, r["chargeType"], p.maxBP, ref p.BP);
                return J("BP", p.BP, "maxBPExpectedDate", D(p.MaxBPDate()), "BPPotion", p.BPPotion, "cashStone", p.cashStone, "freeStone", p.freeStone);
            });
            On("user/getRaidPoint", r => J("raidPoint", Need(r).raidPoint));
            On("user/changeNickname", r =>
            {
                Player p = Need(r);
                p.nickname = Param(r, "nickname");
                return J("nickname", p.nickname);
            });
            On("user/getGoogleId", r => J("googleId", "g" + Math.Abs((r["authCode"] ?? "").GetHashCode())));
            On("user/getGameCenterId", r => J("gameCenterId", "gc" + Math.Abs((r["idToken"] ?? "").GetHashCode())));
            On("user/associateSNS", r =>
            {
                Player p = Need(r);
                string type = Param(r, "associationType");
                string id = Param(r, "associationId");
                if (players.Values.Any(x => x != p && x.loginType == type && x.loginId == id))
                    throw new Fail("AlreadyExistsAssociation", "This account is linked to another user");
                p.loginType = type;
                p.loginId = id;
                return J("associationType", type, "associationId", id);
            });
            On("user/dissociateSNS", r =>
            {
                Player p = Need(r);
                p.deviceId = Guid.NewGuid().ToString("N");
                p.loginType = "none";
                p.loginId = p.deviceId;
                return J("deviceId", p.deviceId);
            });
            On("user/getDeviceChangeKey", r =>
            {
                Player p = Need(r);
                string password = Param(r, "password");
                string key = rnd.Next(10000000, 99999999).ToString();
                deviceChangeKeys[key + "/" + password] = p;
                Console.WriteLine("  -> device change key for " + p.nickname + " (" + p.userCode + "): " + key);
                return J("deviceChangeKey", key, "password", password, "expirationDate", D(DateTime.Now.AddDays(7)));
            });
            On("user/deviceChange", r =>
            {
                Player p;
                string k = Param(r, "deviceChangeKey") + "/" + Param(r, "password");
                if (!deviceChangeKeys.TryGetValue(k, out p)) throw new Fail("InvalidDeviceChangeKey", "The key or password is wrong");
                if (r["applyDeviceChange"] == "true")
                {
                    deviceChangeKeys.Remove(k);
                    p.deviceId = Guid.NewGuid().ToString("N");
                    p.loginType = "none";
                    p.loginId = p.deviceId;
                }
                Character leader = p.Chara(p.decks[p.mainDeck].FirstOrDefault(id => id != null) ?? "") ?? p.characters.FirstOrDefault();
                return J("userId", p.userId, "deviceId", p.deviceId, "nickname", p.nickname, "level", p.level, "greeting", p.greeting,
                    "leaderCharacter", leader == null ? null : J("characterId", leader.characterId, "templateId", leader.templateId, "level", leader.level));
            });
        }

        /// <summary>chargeType "stone" costs one stone and fills to max; a potion type spends one potion (small 1/3, mid half, large full).</summary>
        static void Charge(Player p, Potion potion, string chargeType, int max, ref int value)
        {
            int add;
            switch ((chargeType ?? "stone").ToLower())
            {
                case "smallpotion":
                    if (potion.smallPotion <= 0) throw new Fail("NotEnoughPotion", "No small potion");
                    potion.smallPotion--; add = Math.Max(1, max / 3); break;
                case "midpotion":
                    if (potion.midPotion <= 0) throw new Fail("NotEnoughPotion", "No mid potion");
                    potion.midPotion--; add = Math.Max(1, max / 2); break;
                case "largepotion":
                    if (potion.largePotion <= 0) throw new Fail("NotEnoughPotion", "No large potion");
                    potion.largePotion--; add = max; break;
                default:
                    PayStone(p, 1); add = max; break;
            }
            value = Math.Max(value, Math.Min(max, value + add));
        }

        void RegisterCommon()
        {
            On("common/getConfiguration", r => J(
                "gameServerUrl", J("host", "", "isSubmission", false),
                "defaultTimeGachaIntervalInMinutes", TimeGachaMinutes,
                "limitCharacterInventoryCount", 300, "limitAccessoryInventoryCount", 300,
                "mainLobbyBannerPaths", new[] { J("imagePath", "banner/main_01", "bulletinId", "bulletin-1") }, "mainLobbyFloatingNotice", "Welcome!",
                "normalGachaBannerPath", "banner/gacha_normal", "rareGachaBannerPath", "banner/gacha_rare",
                "timeGachaBannerPath", "banner/gacha_time", "shopBannerPath", "banner/shop",
                "raidbossImagePath", "banner/raidboss", "raidbossPageBulletinId", "bulletin-raid",
                "raidMode", J("startDate", D(DateTime.Today.AddDays(-1)), "endDate", D(DateTime.Today.AddDays(14)), "closeDate", D(DateTime.Today.AddDays(15))),
                "privacyPolicyUrl", Origin + "/web/privacy", "termsOfServiceUrl", Origin + "/web/terms", "gachaCharacterListUrl", Origin + "/web/gacha",
                "actOnFundSettlementUrl", Origin + "/web/fund", "actOnSpecifiedCommercialTransactionsUrl", Origin + "/web/commerce"));
            On("common/checkMaintenance", r => J("maintenance", Maintenance, "content", Maintenance ? "Maintenance" : "",
                "startDate", D(DateTime.Today.AddDays(-2)), "endDate", D(DateTime.Today.AddDays(-1))));
            On("common/getBundleList", r =>
            {
                var d = J("Platform", r["platform"] ?? "unity", "clientVersion", D(new DateTime(2015, 9, 24)));
                foreach (string b in new[] { "RaidFile", "DataFile", "ImageFile", "StoryImageFile", "SoundData", "ResourceData",
                    "CharacterData", "SceneBundle", "VoiceSoundData", "PatchResourceData" })
                    d[b] = J("version", "1", "size", "0");
                return d;
            });
            On("common/getInformation", r =>
            {
                Player p = Need(r);
                var list = new List<object> {
                    J("bulletinId", "bulletin-welcome", "title", "Welcome", "description", "Thank you for playing.", "type", "Notice", "creationDate", D(DateTime.Today)) };
                foreach (string code in p.requests)
                {
                    Player f = players.Values.FirstOrDefault(x => x.userId == code);
                    if (f != null)
                        list.Add(J("bulletinId", "friend-" + f.userCode, "title", f.nickname, "description", "Friend request", "type", "Friend", "creationDate", D(DateTime.Now)));
                }
                return list;
            });
        }

        void RegisterAttendance()
        {
            // Two bonuses run now: a daily one (a day's reward per login day) and a start-up one.
            // The title asks for the list before login.
            On("attendance/getLoginBonusList", r =>
            {
                return LoginBonuses().Select(b => (object)b).ToList();
            });
            On("attendance/getUserLoginBonus", r =>
            {
                Player p = Need(r);
                string id = Param(r, "loginBonusId");
                var bonus = LoginBonuses().FirstOrDefault(b => (string)b["loginBonusId"] == id);
                if (bonus == null) throw new Fail("NoSuchLoginBonus", "No login bonus " + id);
                DateTime last;
                bool today = p.bonusDate.TryGetValue(id, out last) && last.Date == DateTime.Today;
                int count;
                p.bonusCount.TryGetValue(id, out count);
                if (!today)
                {
                    var rewards = (List<Reward>)bonus["rewards"];
                    Reward rw = rewards[count % rewards.Count];
                    count++;
                    p.bonusCount[id] = count;
                    p.bonusDate[id] = DateTime.Now;
                    AddGift(p, GiftTypeOf(rw.type), rw.templateId, rw.potionSize, rw.amount, "Login bonus");
                }
                return J("isReceivedToday", today, "receivedCount", count);
            });
        }

        List<Dictionary<string, object>> LoginBonuses()
        {
            var daily = Enumerable.Range(0, 7).Select(i => i % 3 == 0 ? new Reward { type = "FreeStone", amount = 5 }
                : i % 3 == 1 ? new Reward { type = "Gold", amount = 1000 * i } : new Reward { type = "APPotion", potionSize = "SmallPotion", amount = 1 }).ToList();
            var start = new List<Reward> { new Reward { type = "GachaPoint", amount = 100 }, new Reward { type = "FreeStone", amount = 10 } };
            return new List<Dictionary<string, object>> {
                J("loginBonusId", "daily", "type", "normal", "startDate", D(DateTime.Today.AddDays(-30)), "endDate", D(DateTime.Today.AddDays(365)),
                  "specialName", "", "rewards", daily),
                J("loginBonusId", "start", "type", "special", "startDate", D(DateTime.Today.AddDays(-1)), "endDate", D(DateTime.Today.AddDays(30)),
                  "specialName", "Start dash", "rewards", start) };
        }

        /// <summary>RewardData type names (CommonRewardType) to gift types.</summary>
        static string GiftTypeOf(string rewardType)
        {
            switch (rewardType)
            {
                case "Character": return "character";
                case "Accessory": return "accessory";
                case "Item": return "item";
                case "Gold": return "gold";
                case "GachaPoint": return "gachaPoint";
                case "FreeStone": return "freeStone";
                case "RaidPoint": return "raidPoint";
                case "APPotion": return "APPotion";
                case "BPPotion": return "BPPotion";
                default: return rewardType;
            }
        }
    }
}
