using System.Linq;
using UnityEngine;
using Xunit;

namespace Shield.Tests
{
    /// <summary>
    /// In xUnit, classes in the same collection never run in parallel, which keeps the shared
    /// engine, the static singletons and the one server from being driven by two tests at once.
    /// </summary>
    [Collection("engine")]
    public class StoryTests
    {
        /// <summary>Lobby -> story tab -> part 1, chapter 1, episode 1, Normal -> the first companion: the deck step.</summary>
        static readonly string[] ToDecks = Play.NewAccount.Concat(Play.ToMission.SkipLast(1)).ToArray();
        static readonly string[] Start = { "SelectMission.OnSelectDeck:startButton" };
        /// <summary>The developer's instant clear on the deck step: a button shows it, its own button starts it.</summary>
        static readonly string[] Clear = { "EnableObjectArray.EnableObjectActive:selectDeck/missionClear", "MissonClear.MissionStart" };
        /// <summary>After a clear that met a boss: the lobby sends the player to the raid list; its first boss's detail.</summary>
        static readonly string[] ToBoss = ToDecks.Concat(Clear).Concat(new[] { "RaidbossMeeting.Close", "RaidbossScene.OnSelectRaidboss:raidbossTemplate(Clone)" }).ToArray();
        /// <summary>Lobby -> event tab -> the collect event's part, its chapter, its first episode (the companion step).</summary>
        static readonly string[] ToEvent = Play.NewAccount.Concat(new[] { "MainLobby.OnGo", "SelectStory.EventAwake",
            "SelectStory.SelectPart:EventPartTemplate(Clone)", "SelectStory.SelectChapter:chapterTemplate(Clone)",
            "ItemChapter.SelectEpisode:weeklyEpisodeTemplate(Clone)" }).ToArray();
        [Fact]
        public void MissionStartsOnTheServerAndItsOpeningStoryLeadsToTheBattle()
        {
            Play.Companion();
            // The run stops as soon as the battle scene is loaded, so the asserts below see the
            // state as it was right when the mission began.
            string log = Play.Run(ToDecks.Concat(Start), l => l.Contains("GoTo : Gameview"));
            Assert.Contains("story/startMission", log);
            // The opening story scene has to be loaded before the game view, because the mission
            // is entered through its story.
            Assert.True(log.IndexOf("GoTo : Storymode") < log.IndexOf("GoTo : Gameview"));
            var start = Assert.IsType<CStartMission>(GameData.Instance.Server_Data);
            Assert.False(string.IsNullOrEmpty(start.missionId));
            Assert.Equal(GameData.Instance.selectedEpisode.episodeId, PlayerPrefs.GetString("latestEpisodeId"));
            Assert.Equal(Shield.Story.StoryModeState.OP, GameData.Instance.selectedEpisode.storyModeState);
        }

        [Fact]
        public void EventPartShowsThePointsToTheNextRewardAndItsMissionStartsAsACollectMission()
        {
            Play.Companion();
            // With no stop condition the run goes the full 2900 frames, so the event chapter's
            // thumbnail has time to load before its labels are read.
            string log = Play.Run(ToEvent, frames: 2900);
            var thumbnail = Object.FindObjectOfType<EventChapterThumbnail>();
            Assert.Equal("0", thumbnail.currentPoint.text);
            Assert.Equal("1000", thumbnail.restPoint.text);
            Assert.Equal("5", thumbnail.presentItemCount.text);
            // This second run starts over with another new account, picks the companion and starts
            // the mission, then stops when the battle scene loads.
            log = Play.Run(ToEvent.Concat(new[] { "SelectMission.OnSelectFriend:rowTemplate(Clone)" }).Concat(Start), l => l.Contains("GoTo : Gameview"));
            Assert.Contains("story/startCollectMission", log);
            Assert.StartsWith("E001", GameData.Instance.selectedEpisode.episodeId);
            Assert.IsType<CStartMission>(GameData.Instance.Server_Data);
        }

        [Fact]
        public void InstantClearEndsTheMissionAndItsClosingStoryLeadsBackThroughTheLobby()
        {
            Play.Companion();
            // No stop condition: 6000 frames leave room for the clear, the closing story and the
            // lobby's onward move.
            string log = Play.Run(ToDecks.Concat(Clear), frames: 6000);
            // Earlier requests and scene loads are cut off, so the checks see only what follows
            // the clear's start; if the marker were missing, Substring(-1) would throw.
            log = log.Substring(log.IndexOf("MissionStart"));
            Assert.Contains("story/endMission", log);
            Assert.True(log.IndexOf("GoTo : Storymode") < log.IndexOf("GoTo : Lobby"));
            Assert.Equal(Shield.Story.StoryModeState.ED, GameData.Instance.selectedEpisode.storyModeState);
            Assert.NotEqual(Shield.StoryLink.Struct.EpisodeClearedLevel.None, GameData.Instance.selectedEpisode.clearState);
            // From the lobby the game goes on to the raid bosses if one appeared, else to the latest story.
            Assert.Contains(RaidData.Instance.met ? "GoTo : Raidboss" : "GoTo : SelectMission", log);
        }

        [Fact]
        public void AMissionPickedBeforeTheStrangerListCameOpensTheCompanionsWhenItComes()
        {
            Play.Companion();
            // This run stops once the lobby is reached; after it, the test drives Runner frame by
            // frame itself, so nothing is reset between its steps.
            Play.Run(Play.NewAccount, frames: 1500);
            // A request whose body never comes holds the server stand-in's one thread: the scene's
            // stranger list is answered only once it is closed, after the pick.
            using (var stall = new System.Net.Sockets.TcpClient("127.0.0.1", new System.Uri(Play.Server.Origin).Port))
            {
                // The header promises one body byte that is never sent, so the server's single
                // loop thread waits on this connection until the client is disposed.
                stall.GetStream().Write(System.Text.Encoding.ASCII.GetBytes("POST /stall HTTP/1.1\r\nHost: 127.0.0.1\r\nContent-Length: 1\r\n\r\n"));
                // The first six taps of ToMission end at the mission pick and stop before the
                // companion tap, with 100 frames after each one.
                foreach (string tap in Play.ToMission.Take(6))
                {
                    UnityEngine.StandIn.Runner.Tap(tap);
                    for (int i = 0; i < 100; i++) UnityEngine.StandIn.Runner.Frame();
                }
            }
            // Closing the stalled connection frees the server; up to 600 frames with 1 ms sleeps
            // give its thread time to answer, and the loop ends early once the companion list
            // appears.
            for (int i = 0; i < 600 && Object.FindObjectOfType<SelectFriend>() == null; i++) { UnityEngine.StandIn.Runner.Frame(); System.Threading.Thread.Sleep(1); }
            Assert.NotEqual(0, Object.FindObjectOfType<SelectFriend>().rowCount);
        }

        [Fact]
        public void AnEmptyDeckShowsTheLeaderWarningAndSendsNothing()
        {
            Play.Companion();
            // The page turn moves the deck step to the page at index 1, which this test uses as an
            // empty deck.
            string log = Play.Run(ToDecks.Concat(new[] { "PageSelect.UpdatePage:1" }).Concat(Start));
            // Only requests after the deck tap count; getDeck and startMission requests made
            // earlier are left out.
            log = log.Substring(log.IndexOf("OnSelectDeck"));
            Assert.NotNull(Object.FindObjectOfType<DialogBase>());
            Assert.DoesNotContain("deck/getDeck", log);
            Assert.DoesNotContain("story/startMission", log);
        }

        [Fact]
        public void TooLittleAPShowsTheShortagePopupAndSendsNothing()
        {
            Play.Companion();
            // The player has spent the AP by the time the deck is chosen.
            string log = Play.Run(ToDecks.Concat(Start), l => { if (l.Contains("InitDecks()")) AccountManager.Instance.Account.AP.Value = 0; return false; });
            log = log.Substring(log.IndexOf("OnSelectDeck"));
            Assert.NotNull(Object.FindObjectOfType<APBPShortagePopup>());
            Assert.DoesNotContain("story/startMission", log);
        }

        [Fact]
        public void RaidSceneOpensInItsPeriodWithTheServersBossList()
        {
            // No companion is needed here: the raid scene is reached straight from the lobby.
            string log = Play.Run(Play.NewAccount.Concat(new[] { "MainLobby.Raid" }), frames: 2500);
            Assert.Contains("InitRaidbossPeriod()", log);
            Assert.Contains("user/getRaidPoint", log);
            Assert.Equal("Raidboss", UnityEngine.StandIn.Runner.LoadedScene);
            // A new player has met no boss: the list shows no element made from its (hidden) template.
            Assert.Contains("raidboss/getRaidbossList", log);
            Assert.Empty(AccountManager.Instance.Account.Raidboss);
            Assert.Null(GameObject.Find("raidbossTemplate(Clone)"));
        }
    
        /// <summary>
        /// The finally resets the flag even when the run throws, so later tests in the collection
        /// see the server's default.
        /// </summary>
        static string WithBoss(string[] taps, int frames)
        {
            GameServer.Game.RaidbossAlways = true;
            try { return Play.Run(taps, frames: frames); }
            finally { GameServer.Game.RaidbossAlways = false; }
        }

        [Fact]
        public void MetRaidbossIsListedHelpIsAskedForAndTheRaidStartsTheBattle()
        {
            Play.Companion();
            string log = WithBoss(ToBoss.Concat(new[] { "RaidbossDetailPopup.RequestToHelp", "RaidbossScene.OnAttackRaidboss:Normal",
                "RaidbossScene.OnSelectFriend:rowTemplate(Clone)", "RaidbossScene.OnSelectDeck:startButton" }).ToArray(), 8000);
            Assert.Contains("GoTo : Raidboss", log);
            Assert.Contains("raidboss/requestForHelp", log);
            // LastIndexOf checks against the final battle-scene load, the one that follows the
            // raid start request.
            Assert.True(log.IndexOf("raidboss/startRaidMission") < log.LastIndexOf("GoTo : Gameview"));
            var start = Assert.IsType<CStartRaidMission>(GameData.Instance.Server_Data);
            Assert.Equal(Shield.StoryLink.Struct.SelectedGame.Raidboss, GameData.Instance.selectedEpisode.selectedGame);
            Assert.True(RaidData.Instance.raidboss.requestedForHelp);
            Assert.Equal(Raidboss.RaidPower.Normal, RaidData.Instance.selectedPower);
        }

        [Fact]
        public void AnAttackCostingMoreBPThanLeftShowsTheShortagePopupAndSendsNothing()
        {
            Play.Companion();
            // The full-power attack is tapped on a new account's boss; the test expects its BP
            // cost to exceed what the account holds.
            string log = WithBoss(ToBoss.Concat(new[] { "RaidbossScene.OnAttackRaidboss:FullPower" }).ToArray(), 6000);
            log = log.Substring(log.IndexOf("OnAttackRaidboss"));
            Assert.NotNull(Object.FindObjectOfType<APBPShortagePopup>());
            Assert.DoesNotContain("raidboss/startRaidMission", log);
        }
    }
}
