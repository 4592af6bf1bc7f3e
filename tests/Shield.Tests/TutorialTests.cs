using System.Linq;
using Xunit;

namespace Shield.Tests
{
    [Collection("engine")]
    public class TutorialTests
    {
        static readonly string[] SkipTaps = { "DialogConfirm.No", "Title.SkipTutorial", "DialogPolicy.yes", "DialogAccount.GoNew:Tester" };

        [Fact]
        public void NewAccountStartsTheTutorialBattleAfterTheOpeningStory()
        {
            string log = Play.Run(Play.NewAccount, l => l.Contains("GoTo : TutorialGameview"), skipTutorial: false);
            Assert.Contains("CheckTutorialProgress : 0", log);
            Assert.Contains("CheckTutorialProgress : 1", log);
            Assert.True(log.IndexOf("GoTo : Storymode") < log.IndexOf("GoTo : TutorialGameview"));
            Assert.Equal(1, AccountManager.Instance.Account.tutorialProgress);
            Assert.Equal("0000001", GameData.Instance.selectedEpisode.episodeId);
        }

        [Fact]
        public void TitleSkipRaisesProgressStepByStepToTheLobby()
        {
            string log = Play.Run(SkipTaps, l => l.Contains("GoTo : Lobby"), skipTutorial: false);
            Assert.Contains("POST /plugin/logicServer/tutorial/tutorialGacha", log);
            Assert.Equal(7, log.Split("tutorial/saveTutorialProgress").Length - 1);
            Assert.Contains("Finish Tutorial Skip.", log);
            Assert.Equal(7, AccountManager.Instance.Account.tutorialProgress);
            Assert.DoesNotContain("GoTo : Storymode", log);
        }
    }
}
