// Stand-in for the game's server: story, raidboss, tutorial and friend groups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Game
    {
        class Mission
        {
            public string missionId, userId, questId, raidbossId, kind;
            public int difficulty, consumeAP;
            public List<Reward> rewards = new List<Reward>();
        }

        readonly Dictionary<string, Mission> openMissions = new Dictionary<string, Mission>();

        void RegisterPlay()
        {
            RegisterAttendance();

            // story
            On("story/getQuestList", r =>
            {
                Player p = Need(r);
                var list = p.quests.Where(q => !q.Key.StartsWith("E")).Select(q => J("questId", q.Key, "clearState", q.Value)).ToList();
                var events = p.quests.Where(q => q.Key.StartsWith("E")).Select(q => J("questId", q.Key, "clearState", q.Value)).ToList();
                return J("questList", list, "eventQuestList", events);
            });
            // The event calendar: the collect event (part 100) runs from yesterday for two weeks.
            On("story/getEventOpenList", r => { Need(r); return new List<object> { J("eventType", "collect", "startDate", D(DateTime.Today.AddDays(-1)),
                "endDate", D(DateTime.Today.AddDays(14)), "startQuest", J("part", 100, "chapter", 1, "stage", 1)) }; });
            On("story/getNextEventPointReward", r =>
            {
                Player p = Need(r);
                int points = p.achievementProps.ContainsKey("eventPoint") ? p.achievementProps["eventPoint"] : 0;
                return J("eventPoint", points, "nextEventPoint", (points / 1000 + 1) * 1000,
                    "nextEventPointReward", new Reward { type = "FreeStone", amount = 5 });
            });
            foreach (string kind in new[] { "", "Collect", "Weekly", "Another", "Time", "Limited" })
            {
                string k = kind;
                On("story/start" + k + "Mission", r => StartMission(r, k));
                On("story/end" + k + "Mission", r => EndMission(r, k));
            }
            On("story/continueMission", r =>
            {
                Player p = Need(r);
                string id = Param(r, "missionId");
                if (!openMissions.ContainsKey(id)) throw new Fail("NoSuchMission", "No mission " + id);
                PayStone(p, 1);
                return J("missionId", id, "cashStone", p.cashStone, "freeStone", p.freeStone);
            });

            // raidboss
            On("raidboss/getRaidbossList", r => Need(r).raids.Select(id => (object)raidbosses[id]).ToList());
            On("raidboss/getRaidboss", r => Boss(Need(r), Param(r, "raidbossId")));
            On("raidboss/requestForHelp", r =>
            {
                Player p = Need(r);
                Raidboss b = Boss(p, Param(r, "raidbossId"));
                b.requestedForHelp = true;
                foreach (string fid in p.friends)
                    if (players.ContainsKey(fid) && !players[fid].raids.Contains(b.raidbossId)) players[fid].raids.Add(b.raidbossId);
                return J("raidbossId", b.raidbossId, "requestedForHelp", true);
            });
            On("raidboss/receiveParticipantReward", r =>
            {
                Player p = Need(r);
                Raidboss b = Boss(p, Param(r, "raidbossId"));
                if (b.state != "Cleared") throw new Fail("RaidbossNotCleared", "The raid boss is not beaten yet");
                p.raids.Remove(b.raidbossId);
                // The rewards go to the gift box; the answer lists them as the result's rows.
                var reward = new Reward { type = "RaidPoint", amount = 10 * b.level };
                AddGift(p, GiftTypeOf(reward.type), null, null, reward.amount, "Raid reward");
                return new List<object> { reward };
            });
            On("raidboss/startRaidMission", r =>
            {
                Player p = Need(r);
                Raidboss b = Boss(p, Param(r, "raidbossId"));
                if (b.state != "InBattle") throw new Fail("RaidbossNotInBattle", "The raid boss is gone");
                int bp = Math.Max(1, r.Int("consumeBP", 1));
                if (p.BP < bp) throw new Fail("BPNotEnough", "Not enough BP");
                p.SpendBP(bp);
                var m = new Mission { missionId = NewId(), userId = p.userId, raidbossId = b.raidbossId, kind = "raid", consumeAP = bp };
                m.rewards.Add(new Reward { type = "RaidPoint", amount = 5 * b.level });
                openMissions[m.missionId] = m;
                return J("missionId", m.missionId, "raidMissionId", m.missionId, "consumeAP", 0, "consumeBP", bp,
                    "BP", p.BP, "maxBPExpectedDate", D(p.MaxBPDate()), "raidboss", b,
                    "commonRewards", new List<Reward>(), "extraRewards", new List<Reward>(), "bossRewards", m.rewards, "firstRewards", new List<Reward>());
            });
            On("raidboss/endRaidMission", r =>
            {
                Player p = Need(r);
                string id = Param(r, "raidMissionId");
                Mission m;
                if (!openMissions.TryGetValue(id, out m) || m.userId != p.userId || m.kind != "raid") throw new Fail("NoSuchMission", "No raid mission " + id);
                openMissions.Remove(id);
                Raidboss b = raidbosses[m.raidbossId];
                int damage = Math.Max(0, r.Int("damage"));
                int reward = 0;
                if (b.state == "InBattle" && damage > 0)
                {
                    b.HP = Math.Max(0, b.HP - damage);
                    reward = Math.Max(1, damage / 100);
                    p.raidPoint += reward;
                    if (b.HP == 0)
                    {
                        b.state = "Cleared";
                        foreach (Reward rw in m.rewards) AddGift(p, GiftTypeOf(rw.type), rw.templateId, rw.potionSize, rw.amount, "Raid boss beaten");
                    }
                }
                return J("missionId", id, "raidMissionId", id, "appearance", false, "raidboss", b, "attackReward", reward, "user", UserResult(p, null));
            });

            // tutorial
            On("tutorial/getTutorialProgress", r => J("tutorialProgress", Need(r).tutorialProgress));
            On("tutorial/saveTutorialProgress", r =>
            {
                Player p = Need(r);
                p.tutorialProgress = Math.Max(p.tutorialProgress, r.Int("progress", p.tutorialProgress));
                return J("tutorialProgress", p.tutorialProgress);
            });
            On("tutorial/tutorialGacha", r =>
            {
                Player p = Need(r);
                // Six cards named "gacha1" to "gacha6" (SSR, SR, R, then three spare R): the first three go
                // to the deck, the others into the enhancement (see CreatePlayer).
                var got = new[] { 3, 2, 1, 5, 1, 5 }.Select((t, i) => NewCharacter(p, CharacterTemplates[t], "gacha" + (i + 1))).ToList();
                return new List<object> { got };
            });
            On("tutorial/getAchievementList", r =>
            {
                Player p = Need(r);
                return AchievementIds.Select(id => (object)J("achievementId", id, "isCleared", Cleared(p, id),
                    "isReceivedReward", p.achievementsReceived.Contains(id))).ToList();
            });
            On("tutorial/increaseAchievementProperty", r =>
            {
                Player p = Need(r);
                string name = Param(r, "propertyName");
                int v;
                p.achievementProps.TryGetValue(name, out v);
                p.achievementProps[name] = v + r.Int("addedValue", 1);
                return J("propertyName", name, "value", p.achievementProps[name]);
            });
            On("tutorial/receiveAchievementReward", r =>
            {
                Player p = Need(r);
                string id = Param(r, "achievementId");
                if (p.achievementsReceived.Contains(id)) throw new Fail("AlreadyReceivedReward", "The reward was already received");
                p.achievementsReceived.Add(id);
                return AddGift(p, "freeStone", null, null, 5, "Achievement");
            });

            // friend
            On("friend/getFriendList", r => Need(r).friends.Where(players.ContainsKey).Select(id => (object)FriendInfo(players[id])).ToList());
            On("friend/getFriendRequestList", r => Need(r).requests.Where(players.ContainsKey).Select(id => (object)FriendInfo(players[id])).ToList());
            On("friend/getRequestFriendList", r => Need(r).requests.Where(players.ContainsKey).Select(id => (object)FriendInfo(players[id])).ToList());
            Func<Req, object> strangers = r =>
            {
                Player p = Need(r);
                return players.Values.Where(x => x != p && !p.friends.Contains(x.userId) && x.characters.Count > 0)
                    .OrderBy(x => rnd.Next()).Take(10).Select(x => (object)FriendInfo(x)).ToList();
            };
            On("friend/getStrangerList", strangers);
            On("friend/getStrangerFriendList", strangers);
            On("friend/requestFriend", r =>
            {
                Player p = Need(r);
                Player f = ByCode(Param(r, "userCode"));
                if (f == p || p.friends.Contains(f.userId)) throw new Fail("AlreadyFriend", "Already friends");
                if (f.loginType == "npc") { Befriend(p, f); return J("userCode", f.userCode, "accepted", true); }
                f.requests.Add(p.userId);
                return J("userCode", f.userCode, "accepted", false);
            });
            On("friend/acceptFriend", r =>
            {
                Player p = Need(r);
                Player f = ByCode(Param(r, "userCode"));
                if (!p.requests.Remove(f.userId)) throw new Fail("NoSuchRequest", "No request from " + f.userCode);
                if (p.friends.Count >= p.maxFriend) throw new Fail("FriendListFull", "The friend list is full");
                Befriend(p, f);
                return J("userCode", f.userCode);
            });
            On("friend/rejectFriend", r =>
            {
                Player p = Need(r);
                Player f = ByCode(Param(r, "userCode"));
                p.requests.Remove(f.userId);
                return J("userCode", f.userCode);
            });
            On("friend/breakUpFriend", r =>
            {
                Player p = Need(r);
                Player f = ByCode(Param(r, "userCode"));
                p.friends.Remove(f.userId);
                f.friends.Remove(p.userId);
                return J("userCode", f.userCode);
            });
        }

        static void Befriend(Player a, Player b)
        {
            a.friends.Add(b.userId);
            b.friends.Add(a.userId);
            a.requests.Remove(b.userId);
            b.requests.Remove(a.userId);
        }

        bool Cleared(Player p, string achievementId)
        {
            return p.level >= 2 || p.quests.Count > 0 || p.achievementProps.Values.Any(v => v > 0);
        }

        Raidboss Boss(Player p, string id)
        {
            Raidboss b;
            if (!raidbosses.TryGetValue(id, out b) || !p.raids.Contains(id)) throw new Fail("NoSuchRaidboss", "No raid boss " + id);
            if (b.state == "InBattle" && DateTime.Parse(b.escapeDate) < DateTime.Now) b.state = "Escaped";
            return b;
        }

        /// <summary>questId digits: the kind (1: main story), then two each for part, chapter, stage (e.g. "1010101").</summary>
        static int[] QuestPos(string questId)
        {
            int part = 1, chapter = 1, stage = 1;
            if (questId != null && questId.Length >= 7 && questId.All(char.IsDigit))
            {
                part = int.Parse(questId.Substring(1, 2));
                chapter = int.Parse(questId.Substring(3, 2));
                stage = int.Parse(questId.Substring(5, 2));
            }
            return new[] { part, chapter, stage };
        }

        object StartMission(Req r, string kind)
        {
            Player p = Need(r);
            string questId = Param(r, "questId");
            int difficulty = r.Int("difficulty");
            int ap = 5 + 2 * difficulty;
            if (p.AP < ap) throw new Fail("APNotEnough", "Not enough AP");
            int deck = r.Int("deckIndex");
            if (deck < 0 || deck >= p.decks.Length || p.decks[deck].All(id => id == null)) throw new Fail("EmptyDeck", "The deck is empty");
            p.SpendAP(ap);
            var m = new Mission { missionId = NewId(), userId = p.userId, questId = questId, difficulty = difficulty, kind = kind, consumeAP = ap };
            var common = new List<Reward> { new Reward { type = "Gold", amount = 100 * (difficulty + 1) } };
            var extra = new List<Reward> { new Reward { type = "Item", templateId = MaterialTemplates[rnd.Next(MaterialTemplates.Length)], amount = 1 } };
            var boss = new List<Reward> { new Reward { type = "Character", templateId = RandomCharacterTemplate(), amount = 1 } };
            var first = new List<Reward>();
            if (!p.quests.ContainsKey(questId)) first.Add(new Reward { type = "FreeStone", amount = 1 });
            m.rewards.AddRange(common.Concat(extra).Concat(boss).Concat(first));
            openMissions[m.missionId] = m;
            int[] pos = QuestPos(questId);
            return J("missionId", m.missionId, "consumeAP", ap, "part", pos[0], "chapter", pos[1], "stage", pos[2],
                "AP", p.AP, "maxAPExpectedDate", D(p.MaxAPDate()),
                "commonRewards", common, "extraRewards", extra, "bossRewards", boss, "firstRewards", first);
        }

        object EndMission(Req r, string kind)
        {
            Player p = Need(r);
            string id = Param(r, "missionId");
            Mission m;
            if (!openMissions.TryGetValue(id, out m) || m.userId != p.userId) throw new Fail("NoSuchMission", "No mission " + id);
            openMissions.Remove(id);
            if (r["success"] != "true") return J("missionId", id, "appearance", false, "user", UserResult(p, null));

            var got = new Got();
            foreach (Reward rw in m.rewards) Grant(p, rw, got);
            p.AddExp(10L * m.consumeAP);
            int before;
            p.quests.TryGetValue(m.questId, out before);
            int state = Math.Max(before, m.difficulty + 1);
            p.quests[m.questId] = state;
            var unlocked = new List<object>();
            if (before == 0)
            {
                int[] pos = QuestPos(m.questId);
                string next = m.questId.Length >= 7 && m.questId.All(char.IsDigit)
                    ? m.questId.Substring(0, 5) + (pos[2] + 1).ToString("00") : null;
                if (next != null && !p.quests.ContainsKey(next))
                {
                    p.quests[next] = 0;
                    unlocked.Add(J("questId", next, "part", pos[0], "chapter", pos[1], "stage", pos[2] + 1));
                }
            }
            Raidboss boss = null;
            if (kind == "" && (RaidbossAlways || rnd.Next(4) == 0))
            {
                boss = new Raidboss
                {
                    raidbossId = NewId(), templateId = RaidbossTemplates[rnd.Next(RaidbossTemplates.Length)], level = Math.Max(1, p.level),
                    enemyLevel = Math.Max(1, p.level), attackDamage = 100 + 10 * p.level, ownerUserCode = p.userCode, ownerNickname = p.nickname,
                    escapeDate = D(DateTime.Now.AddHours(2)),
                };
                boss.HP = boss.maxHP = 5000 + 1000 * p.level;
                raidbosses[boss.raidbossId] = boss;
                p.raids.Add(boss.raidbossId);
            }
            var user = UserResult(p, got);
            user["unlockedQuests"] = unlocked;
            user["updatedClearState"] = state;
            if (kind == "Collect") user["collectReward"] = got.gifts;
            return J("missionId", id, "appearance", boss != null, "raidboss", boss, "user", user);
        }

        class Got
        {
            public List<Character> characters = new List<Character>();
            public List<Accessory> accessories = new List<Accessory>();
            public List<Material> items = new List<Material>();
            public List<Gift> gifts = new List<Gift>();
        }

        /// <summary>Rewards go straight to the player; a full inventory sends characters and accessories to the gift box.</summary>
        void Grant(Player p, Reward rw, Got got)
        {
            switch (rw.type)
            {
                case "Character":
                    if (p.characters.Count < p.characterInventoryCount) got.characters.Add(NewCharacter(p, rw.templateId));
                    else got.gifts.Add(AddGift(p, "character", rw.templateId, null, 1, "Mission reward"));
                    break;
                case "Accessory":
                    if (p.accessories.Count < p.accessoryInventoryCount) got.accessories.Add(NewAccessory(p, rw.templateId));
                    else got.gifts.Add(AddGift(p, "accessory", rw.templateId, null, 1, "Mission reward"));
                    break;
                case "Item":
                    Material m = AddMaterial(p, rw.templateId, rw.amount);
                    got.items.RemoveAll(x => x.templateId == m.templateId);
                    got.items.Add(m);
                    break;
                case "Gold": p.gold += rw.amount; break;
                case "GachaPoint": p.gachaPoint += rw.amount; break;
                case "FreeStone": p.freeStone += rw.amount; break;
                case "RaidPoint": p.raidPoint += rw.amount; break;
                case "Exp": p.AddExp(rw.amount); break;
                default: got.gifts.Add(AddGift(p, GiftTypeOf(rw.type), rw.templateId, rw.potionSize, rw.amount, "Mission reward")); break;
            }
        }

        static Dictionary<string, object> UserResult(Player p, Got got)
        {
            got = got ?? new Got();
            return J("EXP", p.EXP, "level", p.level, "gold", p.gold, "gachaPoint", p.gachaPoint, "freeStone", p.freeStone,
                "characters", got.characters, "accessories", got.accessories, "items", got.items, "gifts", got.gifts,
                "unlockedQuests", new List<object>(), "updatedClearState", 0, "eventPoint", 0);
        }
    }
}
