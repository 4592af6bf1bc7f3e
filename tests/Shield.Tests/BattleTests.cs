using Shield.InGame.Core;
using UnityEngine;
using Xunit;
using P = Base_Character.CharacterProperties;

namespace Shield.Tests
{
    [Collection("engine")]
    public class BattleTests
    {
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
