using System.Linq;
using Shield.InGame.Core;
using UnityEngine;
using Xunit;
using P = Base_Character.CharacterProperties;

namespace Shield.Tests
{
    [Collection("engine")]
    public class BattleTests
    {
        /// <summary>The story taps to the first mission's battle, in auto mode.</summary>
        static readonly string[] ToBattle = Play.NewAccount.Concat(new[] { "MainLobby.OnGo", "SelectStory.StoryAwake",
            "SelectStory.SelectPart:StoryPartTemplate(Clone)", "SelectStory.SelectChapter:chapterTemplate(Clone)",
            "ItemChapter.SelectEpisode:episodeTemplate(Clone)", "SelectStory.SelectMission:episodeTemplate(Clone)/itemMission/normal",
            "SelectMission.OnSelectFriend:rowTemplate(Clone)", "SelectMission.OnSelectDeck:startButton", "ButtonListener.AutoMode:AutoSprite" }).ToArray();

        [Fact]
        public void Probe()
        {
            Play.Run(Play.NewAccount, l => l.Contains("Loading complete"));
            int n = 0; string log = Play.Run(ToBattle, l => l.Contains("endMission") && ++n > 1500, frames: 20000);
            System.IO.File.WriteAllText("/tmp/w_battle2_probe.log", log + "\nFRAMES " + Time.frameCount + " QR " + (Object.FindObjectOfType<QuestResult>() != null) + " RP " + (Object.FindObjectOfType<RewardPopup>() != null));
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
