using System.Linq;
using Shield.InGame.Core;
using UnityEngine.StandIn;
using UnityEngine;
using Xunit;
using P = Base_Character.CharacterProperties;

namespace Shield.Tests
{
    [Collection("engine")]
    public class BattleTests
    {
        /// <summary>The story taps to the first mission's battle, in auto mode.</summary>
        static readonly string[] ToBattle = Play.NewAccount.Concat(Play.ToMission).Append("ButtonListener.AutoMode:AutoSprite").ToArray();

        /// <summary>
        /// The first mission cleared at once (the developer's button) with a boss on every win; the
        /// lobby sends the player to the raid list: the met boss attacked with the first companion, in auto mode.
        /// </summary>
        static readonly string[] ToRaid = ToBattle.Take(11).Concat(new[] { "EnableObjectArray.EnableObjectActive:selectDeck/missionClear", "MissonClear.MissionStart",
            "RaidbossMeeting.Close", "RaidbossScene.OnSelectRaidboss:raidbossTemplate(Clone)", "RaidbossScene.OnAttackRaidboss:Normal",
            "RaidbossScene.OnSelectFriend:rowTemplate(Clone)", "RaidbossScene.OnSelectDeck:startButton", "ButtonListener.AutoMode:AutoSprite" }).ToArray();

        /// <summary>
        /// The battle (with the leader's united character at 1 HP if `lose`, so the first enemy hit
        /// ends it); the player taps each step's tap once the object it names shows (and, a button,
        /// is touchable).
        /// </summary>
        static string Fight(bool lose, (string shown, string tap)[] steps, System.Func<string, bool> until, int frames = 12000, string[] taps = null)
        {
            Play.Companion();
            bool weakened = !lose;
            int next = 0;
            return Play.Run(taps ?? ToBattle, l =>
            {
                Base_Character united = GameData.Instance.unitedCharacter;
                if (!weakened && GameData.Instance.isLoadComplete && united != null && Object.FindObjectOfType<Battle>() != null)
                {
                    united.CurrentHP = 1;
                    weakened = true;
                }
                GameObject shown = next < steps.Length ? GameObject.Find(steps[next].shown) : null;
                if (shown != null && (shown.GetComponent<BoxCollider>()?.enabled ?? true)) Runner.Tap(steps[next++].tap);
                return until(l);
            }, frames: frames);
        }

        /// <summary>After a won battle: the first-clear reward's OK, the result's confirm, the friend request's answer.</summary>
        static (string, string)[] Result(string answer) => new[] { ("RewardPopup(Clone)", "RewardPopup.Close"), ("confirmButton", "QuestResult.closeResult"), ("popupRequestFriend", "popupRequestFriend/DialogConfirm." + answer) };

        [Fact]
        public void AWonBattleEndsTheMissionAndAfterTheResultAndAFriendRequestToTheCompanionTheEndingLeadsToTheLobby()
        {
            long gold = 0;
            bool broken = false, cutIn = false, breakAttack = false;
            string log = Fight(false, Result("Yes"), l =>
            {
                if (gold == 0 && l.Contains("startMission")) gold = AccountManager.Instance.Account.gold.Value;
                // A full break gauge breaks the enemy; the break skill's cut-in, untouched, then hands the leader its break skill.
                broken |= GameData.Instance.enemyData?.Any(e => e != null && e.GetComponent<Enemy_Character>()?.enemyState == Enemy_Character.EnemyState.Break) == true;
                cutIn |= Object.FindObjectOfType<BreakSkill>() != null;
                breakAttack |= BreakAttacker() == 0;
                return l.Contains("friend/requestFriend") && l.IndexOf("LoadDefaultData", l.IndexOf("friend/requestFriend")) > 0;
            }, 16000);
            // The lobby (its data loaded) sends a player back from a story on to the latest story's missions.
            Assert.Contains("Lobby", Runner.SceneRequests.Skip(Runner.SceneRequests.ToList().LastIndexOf("Storymode")));
            Assert.True(log.IndexOf("story/endMission") < log.IndexOf("friend/requestFriend"));
            Assert.True(log.IndexOf("friend/requestFriend") < log.LastIndexOf("GoTo : Storymode"));
            Assert.Equal(Shield.Story.StoryModeState.ED, GameData.Instance.selectedEpisode.storyModeState);
            Assert.NotEqual(Shield.StoryLink.Struct.EpisodeClearedLevel.None, GameData.Instance.selectedEpisode.clearState);
            Assert.True(AccountManager.Instance.Account.gold.Value > gold);
            Assert.True(broken && cutIn && breakAttack);
        }

        /// <summary>The party slot whose controller is taking the break skill (the leader 0, the companion 4), or -1.</summary>
        static int BreakAttacker() => GameData.Instance.player?.FindIndex(p => p != null &&
            p.GetComponent<Shield.InGame.Character.Player_Controller>()?.useAttackTypes == Shield.InGame.Character.Character_Controller.UseAttackType.BreakSkill) ?? -1;

        [Fact]
        public void TappingTheBreakSkillCutInAfterItsEntryHandsTheBreakSkillToTheCompanion()
        {
            bool tapped = false;
            Fight(false, new (string, string)[0], l =>
            {
                BreakSkill cutIn = Object.FindObjectOfType<BreakSkill>();
                if (!tapped && cutIn != null && cutIn.timeCount.second < 1.5f) tapped = Runner.Tap("BreakSkill.SelectBreakSkill");
                return BreakAttacker() >= 0;
            });
            Assert.True(tapped);
            Assert.Equal(4, BreakAttacker());
        }

        [Fact]
        public void ARaidBattleReportsItsDamageAndTheBeatenBossGivesTheParticipantReward()
        {
            GameServer.Game.RaidbossAlways = true;
            string log;
            try
            {
                log = Fight(false, new[] { ("RaidResult(Clone)", "RaidResult.Close"), ("raidbossTemplate(Clone)", "RaidbossScene.OnSelectRaidboss:raidbossTemplate(Clone)") },
                    l => l.Contains("receiveParticipantReward") && Object.FindObjectOfType<RewardPopup>() != null, 16000, ToRaid);
            }
            finally { GameServer.Game.RaidbossAlways = false; }
            // The result's confirm goes to the lobby, which sends the player on to the raid list.
            int back = log.IndexOf("GoTo : Raidboss", log.IndexOf("RaidResult.Close"));
            Assert.True(log.IndexOf("raidboss/startRaidMission") < log.IndexOf("raidboss/endRaidMission"));
            Assert.True(log.IndexOf("raidboss/endRaidMission") < back && back < log.IndexOf("raidboss/receiveParticipantReward"));
            Assert.Equal("MoveRaidbossRewardToGiftBox", Object.FindObjectOfType<RewardPopup>().transform.Find("message").GetComponent<RecursiveLocalize>().key);
            Raidboss boss = AccountManager.Instance.Account.Raidboss.Values.Single();
            Assert.Equal(Raidboss.RaidState.Cleared, boss.State);
            Assert.Equal(0, boss.HP);
            Assert.DoesNotContain("NullReferenceException", log);
            Assert.True(AccountManager.Instance.Account.raidPoint.Value > 0);
        }

        [Fact]
        public void ALostRaidOffersNoContinueReportsItsDamageAndShowsTheBossEscaped()
        {
            GameServer.Game.RaidbossAlways = true;
            string log;
            try { log = Fight(true, new (string, string)[0], l => Object.FindObjectOfType<RaidResult>() != null, 14000, ToRaid); }
            finally { GameServer.Game.RaidbossAlways = false; }
            Assert.Contains("raidboss/endRaidMission", log);
            Assert.Null(GameObject.Find("Dialog_GameOver(Clone)"));
            Assert.DoesNotContain("continueMission", log);
            Assert.Equal(Raidboss.RaidState.Escaped, CServer.Instance.Raidboss.endRaidMission.raidboss.State);
        }

        [Fact]
        public void GivingUpALostBattleEndsTheMissionUnclearedAndGoesToTheLobby()
        {
            string log = Fight(true, new[] { ("Dialog_GameOver(Clone)", "Dialog_GameOver(Clone)/DialogConfirm.No"), ("Dialog_confirm(Clone)", "Dialog_confirm(Clone)/DialogConfirm.Yes") },
                l => l.Contains("Game Over") && l.LastIndexOf("GoTo : Lobby") > l.IndexOf("Game Over"));
            Assert.Contains("story/endMission", log);
            Assert.DoesNotContain("continueMission", log);
            Assert.True(log.IndexOf("story/endMission") > log.IndexOf("Dialog_confirm(Clone)/DialogConfirm.Yes"));
        }

        [Fact]
        public void ContinuingALostBattlePaysAStoneAndRevivesTheParty()
        {
            int stones = 0;
            string log = Fight(true, new[] { ("Dialog_GameOver(Clone)", "Dialog_GameOver(Clone)/DialogConfirm.Yes") }, l =>
            {
                if (stones == 0 && l.Contains("startMission")) stones = AccountManager.Instance.Account.freeStone.Value;
                return l.Contains("story/endMission");
            }, 20000);
            Assert.Equal(stones - 1, AccountManager.Instance.Account.freeStone.Value);
            // The revived party plays on (auto) to the mission's end.
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("continueMission")));
            Assert.True(log.IndexOf("continueMission") < log.IndexOf("story/endMission"));
        }

        /// <summary>
        /// The first episode cleared at once (the developer's button) with a boss on the win: the raid list's
        /// meeting closed, the back key to the lobby; then the second episode's mission (its row first) in auto
        /// mode: its second wave is a thug and a biker.
        /// </summary>
        static readonly string[] ToSecondEpisode = ToBattle.Take(11).Concat(new[] { "EnableObjectArray.EnableObjectActive:selectDeck/missionClear", "MissonClear.MissionStart",
            "RaidbossMeeting.Close", "key:Escape" }).Concat(Play.ToMission).Append("ButtonListener.AutoMode:AutoSprite").ToArray();

        [Fact]
        public void ATouchOnTheEnemyTheDefaultTargetingPassesOverMakesItTheTargetOfTheNextNormalAttack()
        {
            Play.Companion();
            GameObject touched = null, passed = null;
            EventListener listener = null;
            bool targeted = false, attacked = false;
            System.Func<string, bool> play = l =>
            {
                GameData data = GameData.Instance;
                if (data.currentWave != 1 || Object.FindObjectOfType<Battle>() == null) return false;
                // The second wave: auto mode off, then in the player's turn a touch on the enemy the targeting would not pick.
                if (data.autoGame) { Runner.Tap("ButtonListener.AutoMode:AutoSprite"); return false; }
                listener ??= Object.FindObjectOfType<EventListener>();
                if (touched == null && data.turnState == GameData.TurnState.Player && data.enemyData.Count == 2 && listener.currentTargetEnemy != null)
                {
                    passed = Shield.InGame.CharacterAI.FindEnemyObject(data.enemyPosition);
                    touched = data.enemyData.Single(e => e != passed);
                    Runner.Tap("touch:" + touched.transform.parent.name);
                }
                else if (touched != null && !targeted && listener.currentTargetEnemy == touched)
                {
                    targeted = listener.targetArrow != null && listener.targetArrow.transform.parent == touched.transform;
                    Runner.Tap("ButtonListener.button_click:CharacterButton1");
                }
                attacked = touched != null && touched.GetComponent<Enemy_Character>().CurrentHP < touched.GetComponent<Enemy_Character>().maxHp;
                return attacked;
            };
            GameServer.Game.RaidbossAlways = true;
            string log;
            try { log = Play.Run(ToSecondEpisode, play, frames: 20000); }
            finally { GameServer.Game.RaidbossAlways = false; }
            Assert.True(targeted && attacked);
            Assert.Equal(touched, GameData.Instance.old_target);
            Assert.Equal(passed.GetComponent<Enemy_Character>().maxHp, passed.GetComponent<Enemy_Character>().CurrentHP);
            Assert.DoesNotContain("Exception", log.Substring(log.IndexOf("[Tap] touch:Enemy_"))); // the weakness marks show
        }

        [Fact]
        public void ACriticalTypesChainBonusIsAddedToItsOwnCriticalRateNotOnTopOfTheLastAttacksBonus()
        {
            // The whole party made critical types with a rate of 50: a chain adds at most 100% of it.
            int most = 0;
            bool set = false;
            Fight(false, new (string, string)[0], l =>
            {
                var party = GameData.Instance.player?.Where(p => p != null).Select(p => p.GetComponent<Base_Character>()).ToArray();
                if (!set && GameData.Instance.isLoadComplete && Object.FindObjectOfType<Battle>() != null && party?.Length > 0)
                {
                    foreach (Base_Character c in party) { c.characterType = Base_Character.CharacterType.Critical; c.criticalRate = 50; }
                    set = true;
                }
                if (set) most = System.Math.Max(most, party.Max(c => c.criticalRate));
                return l.Contains("story/endMission");
            });
            Assert.InRange(most, 55, 100);
        }

        [Fact]
        public void PropertiesMultiplyDamageInTheirCycleAndTheDamageNumbersAgree()
        {
            var calc = new DamageCalculator();
            var viewer = new GameObject("viewer").AddComponent<DamageViewer>();
            Assert.Equal(2f, calc.GetMultiplePropertiesValue(P.Red, P.Green));
            Assert.Equal(0.5f, calc.GetMultiplePropertiesValue(P.Green, P.Red));
            Assert.Equal(2f, calc.GetMultiplePropertiesValue(P.Blue, P.Red));
            Assert.Equal(2f, calc.GetMultiplePropertiesValue(P.Violet, P.Yellow));
            Assert.Equal(1f, calc.GetMultiplePropertiesValue(P.White, P.Red));
            Assert.Equal(DamageViewer.DamageRelation.Advantage, viewer.DetermineIncomparability(P.Red, P.Green));
            Assert.Equal(DamageViewer.DamageRelation.DisAdvantage, viewer.DetermineIncomparability(P.Green, P.Red));
        }

        [Fact]
        public void AHealerNeverLandsACritical()
        {
            var healer = new GameObject("healer").AddComponent<Player_Character>();
            healer.characterType = Base_Character.CharacterType.Heal;
            healer.criticalRate = 100;
            for (int i = 0; i < 20; i++) Assert.False(Critical.isCritical(healer));
        }
    }
}
