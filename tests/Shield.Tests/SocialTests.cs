using System.Linq;
using Xunit;

namespace Shield.Tests
{
    [Collection("engine")]
    public class SocialTests
    {
        static readonly string[] Gacha = { "MainLobby.Gacha" };
        static readonly string[] OnePremium = { "GachaScene.OnePremiumGacha", "DialogConfirm.Yes" };
        static readonly string[] ElevenPremium = { "GachaScene.ElevenPremiumGacha", "DialogConfirm.Yes" };
        static readonly string[] GiftBox = { "Quickbar.OpenGiftBox" };
        static readonly string[] SkipToResult = { "GachaEffector.Skip", "GachaGettingCharacter.OK" };

        /// <summary>Runs the taps after the new account's, leaving 600 frames after the last.</summary>
        static string Run(params string[][] taps)
        {
            var all = Play.NewAccount.Concat(taps.SelectMany(t => t)).ToArray();
            return Play.Run(all, null, (all.Length + 2) * 300);
        }

        static global::Account Account => AccountManager.Instance.Account;

        /// <summary>The message key of the dialog shown (the first one open), or null.</summary>
        static string Dialog() => UnityEngine.Object.FindObjectOfType<DialogBase>()?.content.GetComponent<RecursiveLocalize>().key;

        [Fact]
        public void PremiumGachaSpendsFiveStonesAndTheCardReachesTheInventory()
        {
            string log = Run(Gacha, OnePremium);
            Assert.Contains("POST /plugin/logicServer/gacha/premiumGacha", log);
            Assert.Equal(95, Account.GetStone());
            Assert.Equal(5, Account.CharacterInventory.Count);
        }

        [Fact]
        public void ElevenPremiumGachaSpendsFiftyStonesForElevenCards()
        {
            Run(Gacha, ElevenPremium);
            Assert.Equal(50, Account.GetStone());
            Assert.Equal(15, Account.CharacterInventory.Count);
        }

        [Fact]
        public void NormalGachaSpendsThePointsForAsManyDrawsAsTheyPay()
        {
            Run(Gacha, new[] { "GachaScene.NormalGacha", "DialogConfirm.Yes" });
            Assert.Equal(100, Account.gachaPoint.Value);
            Assert.Equal(6, Account.CharacterInventory.Count);
        }

        [Fact]
        public void TimeGachaGivesACardAndSetsTheNextTime()
        {
            Run(Gacha, new[] { "GachaScene.TimeGacha" });
            Assert.Equal(5, Account.CharacterInventory.Count);
            Assert.True(Account.expectedNextTimeGachaDate.Value > System.DateTime.Now);
        }

        [Fact]
        public void PremiumGachaWithTooFewStonesAsksToGoToTheShopAndSendsNothing()
        {
            string log = Run(Gacha, ElevenPremium, SkipToResult, ElevenPremium, SkipToResult, OnePremium);
            Assert.Equal(2, log.Split("POST /plugin/logicServer/gacha/").Length - 1);
            Assert.Equal(0, Account.GetStone());
            Assert.Equal("StoneNotEnoughGoToShop", Dialog());
        }
    
        [Fact]
        public void GiftBoxReceiveAllTakesEveryGiftAndTheStones()
        {
            Run(GiftBox);
            int gifts = Account.GiftBox.Count;
            int stones = Account.GetStone() + Account.GiftBox.Values.Where(g => g.Type == Shield.GiftBox.GiftType.freeStone).Sum(g => g.amount);
            Assert.True(stones > Account.GetStone());
            string log = Run(GiftBox, new[] { "GiftList.ReceiveAllGift" });
            Assert.Contains("POST /plugin/logicServer/gift/receiveAllGift", log);
            Assert.Empty(Account.GiftBox);
            Assert.Equal(gifts, UnityEngine.Object.FindObjectOfType<GiftBoxScene>().historyList.Count);
            Assert.Equal(stones, Account.GetStone());
            Assert.Equal("GiftAllReciveContent", Dialog());
        }

        [Fact]
        public void GiftBoxReceiveOneTakesThatGiftIntoTheHistory()
        {
            Run(GiftBox);
            int gifts = Account.GiftBox.Count;
            string log = Run(GiftBox, new[] { "GiftList.ReceiveGift:GiftElement" });
            Assert.Contains("POST /plugin/logicServer/gift/receiveGift", log);
            Assert.Equal(gifts - 1, Account.GiftBox.Count);
            Assert.Single(UnityEngine.Object.FindObjectOfType<GiftBoxScene>().historyList);
        }
    }
}
