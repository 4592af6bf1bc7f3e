using System.Linq;
using Xunit;

namespace Shield.Tests
{
    [Collection("engine")]
    public class TutorialTests
    {
        const string Next = "talkBoxNextButton/UIButton.OnClick";
        static readonly string[] Gacha = { "GachaButton/UIButton.OnClick" };
        static readonly string[] DeckEdit = { "WarriorsButton/ExtButton.OnClick", "DeckEditButton/UIButton.OnClick", Next, Next, "EditButton/UIButton.OnClick" };
        static readonly string[] Achievement = { "PanelButton/UIButton.OnClick", Next, Next, Next, Next };
        static readonly string[] Enhancement = { "WarriorsButton/ExtButton.OnClick", "EnhancementButton/UIButton.OnClick", Next, Next };
        static readonly string[] LimitBreak = { "WarriorsButton/ExtButton.OnClick", "LimitBreakButton/UIButton.OnClick" };
        // From the deck-edit step on, each step's taps to its end; the rows are named after the
        // server's tutorial card ids (card1-4 to start with, card1 the deck's leader; gacha1-6 from
        // the tutorial gacha). The deck edit adds gacha1-3; the enhancement raises card1 with
        // gacha4-6, card2 and card3; the limit break raises card1.
        static string R(string id) => id + "/LongTimePressButton.OnClick";
        static readonly string[] DeckEditEnd = { R("gacha1"), R("gacha2"), R("gacha3"), "TutorialDeckEditScene.SetLocalDeck", "setLocalDeckButton/ExtButton.OnClick", "saveDeckButton/UIButton.OnClick", "TutorialDeckEditScene.SaveDeck" };
        static readonly string[] EnhancementEnd = { "TutorialEnhancement.SelectBaseCharacter", "BaseCharacterButton/ExtButton.OnClick", R("card1"), "card1/CharacterElement.OnClick",
            "EmptyTemplate(Clone)/ExtButton.OnClick", R("gacha4"), R("gacha5"), R("gacha6"), R("card2"), R("card3"), "TutorialEnhancement.CompleteSelectionCharacter", "SelectButtonInEnhancementInventory/UIButton.OnClick",
            "buttonEnhance[0]/ExtButton.OnClick", "TutorialEnhancement.EvolutionButton", "-", "-", "-", "EnhanceResult.EnhanceResultEnd", "-", "Back/ExtButton.OnClick", "TutorialEnhancement.Close" };
        static readonly string[] LimitBreakEnd = { Next, Next, "TutorialLimitBreakScene.SelectBaseCharacter", "BaseCharacterButton/ExtButton.OnClick", R("card1"), Next,
            "buttonLimitBreak[0]/ExtButton.OnClick", "TutorialLimitBreakScene.EvolutionButton", "-", "-", "-", "LimitBreakResult.EnhanceResultEnd", "-", "Back/ExtButton.OnClick", "TutorialLimitBreakScene.Close" };
        // After the tutorial: the lobby's story tab to the first mission's start, with the first companion.
        static readonly string[] ToMission = new[] { W, W }.Concat(Play.ToMission).ToArray();
        static readonly string[] SkipTaps = { "DialogConfirm.No", "Title.SkipTutorial", "DialogPolicy.yes", "DialogAccount.GoNew:Tester" };

        // The tutorial battle: F is the talk box's Next (wired to TutorialCommon.FinishTutorial); a guided
        // enemy gets a touch; C taps a character button, S swipes it (its skill); W waits.
        const string F = "TutorialCommon.FinishTutorial", W = "-";
        static string C(int n) => "CharacterButton" + n + "/SlingButton.OnClick";
        static string S(int n) => "CharacterButton" + n + "/SlingButton.Sling";
        static readonly string[] Battle = {
            F, F, C(5), F, C(2), C(1), C(3), C(4), F, F, F, F, F, Next, Next, Next, F, "touch:Enemy_4", C(3), Next, // wave 1
            C(5), W, C(5), C(5), W, C(5), C(5), W, W, F, F, S(5), Next, Next, S(4), Next, C(5), W, C(5), W, // wave 2
            Next, F, F, C(3), W, W, W, Next, F, F, "touch:Enemy_5", C(4), "touch:Enemy_5", S(2), W, F, F, C(1), W, C(2), W, C(3), W, // wave 3: all broken
            W, "BreakSkill.SelectBreakSkill", W, W, W, W, // the friend's break skill
            Next, C(5), W, "QuestResult.closeResult" }; // the boss

        [Fact]
        public void ANewAccountPlaysTheWholeTutorialFromTheStartToTheLobby()
        {
            var taps = Play.NewAccount.Concat(Battle).Concat(new[] { W, W }).Concat(Gacha).Concat(new[] { "GachaEffector.Skip", "GachaGettingCharacter.OK" })
                .Concat(DeckEdit).Concat(DeckEditEnd).Concat(Enhancement).Concat(EnhancementEnd).Concat(LimitBreak).Concat(LimitBreakEnd).Concat(Achievement).Concat(ToMission);
            string log = Play.Run(taps, l => l.Contains("GoTo : Gameview") && l.IndexOf("Game_Start", l.IndexOf("GoTo : Gameview")) > 0, 66000, false);
            Assert.Contains("ForceTutorialFSM FinishTutorial() Next : TUTORIAL49", log);
            Assert.True(log.IndexOf("GoTo : TutorialGameview") < log.IndexOf("GoTo : TutorialLobby"));
            // In turn: the opening story before the battle; the lobby's steps, each the guide's step, its scene, its talk on by the Next button.
            int at = 0;
            foreach (string line in new[] { "CheckTutorialProgress : 0", "CheckTutorialProgress : 1", "GoTo : Storymode", "GoTo : TutorialGameview",
                "tutorialprocess : GACHA", "GoTo : TutorialGacha", "Tutorial Gacha Success.", "tutorialprocess : DECKEDIT", "DeckEdit2()", "GoTo : TutorialDeckEdit", "currentTutorial : TUTORIAL4",
                "tutorialprocess : ENHANCEMENT", "GoTo : TutorialEnhancement", "currentTutorial : TUTORIAL3", "tutorialprocess : LIMITBREAK", "GoTo : TutorialLimitBreak", "GoTo : TutorialPanel" })
                Assert.True((at = log.IndexOf(line, at)) >= 0, line);
            foreach (string step in new[] { "DeckEdit", "Enhancement", "LimitBreak" }) Assert.Contains("Finish " + step + " Tutorial.", log);
            // The warriors button's guide of an earlier step is gone at the next: the deck edit's runs once.
            Assert.Equal(1, log.Split("DeckEdit2()").Length - 1);
            Assert.Contains("MeasureEvent: Tutorial Compleate", log);
            Assert.True(log.IndexOf("GoTo : LoadTitle") < log.LastIndexOf("GoTo : Lobby"));
            Assert.Equal(7, log.Split("tutorial/saveTutorialProgress").Length - 1); // steps 1 to 7, each saved
            Assert.Equal(7, AccountManager.Instance.Account.tutorialProgress);
            // The server's enhancement took the five materials; its limit break raised the leader's UR card;
            // the deck the tutorial saved (none of it consumed) goes into the first story mission's battle.
            var cards = AccountManager.Instance.Account.CharacterInventory;
            Assert.DoesNotContain("gacha6", cards.Keys);
            Assert.Equal(1, cards["card1"].limitBreakCount);
            var deck = AccountManager.Instance.Account.party.GetParty(0);
            Assert.Equal(new[] { "card1", "gacha1", "gacha2", "gacha3" }, deck.Select(c => c.characterId));
            Assert.All(deck, c => Assert.Contains(c.characterId, cards.Keys));
            Assert.Contains("story/startMission", log);
            Assert.DoesNotContain("Exception", log.Substring(log.LastIndexOf("GoTo : Gameview"))); // a second battle's enemies are new objects
            Assert.Equal(0, GameData.Instance.Select_Party);
            Assert.Equal(deck.Select(c => c.templateId), GameData.Instance.characterData.Cast<CharacterData>().Take(4).Select(d => d.templateId.ToString()));
        }

        [Fact]
        public void AnAccountThatSkippedTheTutorialGoesIntoAStoryBattleWithItsLeaderAlone()
        {
            string log = Play.Run(SkipTaps.Concat(ToMission), l => l.Contains("GoTo : Gameview") && UnityEngine.Object.FindObjectOfType<Shield.InGame.Core.Battle>() != null
                && GameData.Instance.unitedCharacter != null, 8000, false);
            Assert.Contains("Finish Tutorial Skip.", log);
            Assert.Contains("POST /plugin/logicServer/tutorial/tutorialGacha", log);
            Assert.Equal(7, log.Split("tutorial/saveTutorialProgress").Length - 1);
            Assert.Equal(7, AccountManager.Instance.Account.tutorialProgress);
            Assert.DoesNotContain("GoTo : Storymode", log.Substring(0, log.IndexOf("GoTo : Lobby")));
            Assert.Equal(new[] { "card1", "", "", "" }, AccountManager.Instance.Account.party.GetParty(0).Select(c => c.characterId));
            Assert.Equal("100005", GameData.Instance.characterData.Cast<CharacterData>().First().templateId.ToString());
            Assert.Equal(3, GameData.Instance.characterData.Cast<CharacterData>().Take(4).Count(d => d == null));
        }

        [Fact]
        public void TheMissionHelpTipShowsOnTheFirstVisitOnly()
        {
            string[] toMission = { "DialogConfirm.No", "Title.OnTouchToPlay", "MainLobby.OnGo" };
            Play.Run(Play.NewAccount.Append("MainLobby.OnGo"), l => l.Contains("SaveTutorialFlag() : SelectMission"));
            Assert.NotNull(UnityEngine.GameObject.Find("SelectionTutorial"));
            string log = Play.Run(toMission, l => l.Contains("IsAlreadyVisited()"), relaunch: true);
            Assert.Contains("currentFlag : SelectMission(8) / result : 8", log);
            Assert.DoesNotContain("SaveTutorialFlag()", log);
            Assert.Null(UnityEngine.GameObject.Find("SelectionTutorial"));
        }

        /// <summary>A new account made on a server that starts new accounts at the given step, then the taps.</summary>
        static string RunFrom(int step, string[] taps, int frames = 2500)
        {
            GameServer.Game.TutorialStart = step;
            try { return Play.Run(Play.NewAccount.Concat(taps), null, frames, false); }
            finally { GameServer.Game.TutorialStart = 0; }
        }

        [Fact]
        public void TheLobbyGuideTakesOnlyTheHighlightedButtonFirst()
        {
            // At the enhancement step the warriors menu is highlighted first; the enhancement button is not wired yet.
            string log = RunFrom(4, new[] { "EnhancementButton/UIButton.OnClick" }, 2000);
            Assert.Contains("tutorialprocess : ENHANCEMENT", log);
            Assert.DoesNotContain("GoTo : TutorialEnhancement", log);
            Assert.Equal(4, AccountManager.Instance.Account.tutorialProgress);
        }

        [Fact]
        public void AnUnknownStoredStepIsReportedAndLeadsNowhere()
        {
            string log = RunFrom(8, new string[0], 1800);
            Assert.Contains("[Error] TutorialState : WEBVIEW", log);
            Assert.DoesNotContain("GoTo : TutorialLobby", log);
            Assert.DoesNotContain("GoTo : Lobby", log);
        }
    }
}
