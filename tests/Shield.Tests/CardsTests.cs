/*
 * Drives the game end to end through Play.Run with scripted steps, then checks the run's log text
 * and the state of AccountManager.Instance.Account and of the scene objects left alive. A step is
 * "Class.Method", optionally prefixed by an object name as in "spare1/…" and followed by
 * ":argument". Each run ends after a set number of frames or, in the last test, once a log
 * predicate holds. Many sequences begin with Play.NewAccount, whose account the asserts show: 6
 * cards including spare1 and spare2, 10000 gold, accessory1 and accessory2, and 8 materials. Tests
 * that change GameServer.Game start values put them back in finally blocks.
 */
using System.Linq;
using Xunit;

namespace Shield.Tests
{
    /// <summary>
    /// xUnit never runs tests of one collection in parallel; these tests share static singletons
    /// such as AccountManager.Instance and GameServer.Game, so they must run one at a time.
    /// </summary>
    [Collection("engine")]
    public class CardsTests
    {
        /// <summary>
        /// New-account steps followed by opening the inventory from the lobby, reused by several
        /// tests.
        /// </summary>
        static readonly string[] ToInventory = Play.NewAccount.Concat(new[] { "MainLobby.Inventory" }).ToArray();

        /// <summary>
        /// The first step closes the AccessoryScene, so this sequence only works after one that
        /// leaves that scene open, as EnhanceAccessory does.
        /// </summary>
        static readonly string[] SellFirstAccessory = { "AccessoryScene.Close", "MainLobby.Inventory", "InventoryScene.ChangeTab:inventories[1]", "InventoryScene.ButtonSellMode",
            "AccessoryElement.OnClick", "InventoryScene.ConfirmPopup", "SellPopup.ButtonSell" };

        [Fact]
        public void SellingAnAccessoryFromTheInventoryRemovesItAndAddsItsPrice()
        {
            // A levelled one (the enhanced accessory1, level 2, 9600 gold left): the server pays the popup's price.
            Play.Run(EnhanceAccessory.Concat(SellFirstAccessory), frames: 7000);
            // Enhancement consumed accessory2 as material and the sale removed accessory1, so
            // nothing is left.
            Assert.Empty(AccountManager.Instance.Account.AccessoryInventory);
            // The expected gold is computed with ItemPriceCalculator, not hard-coded, so a
            // price-table change does not break the test.
            Assert.Equal(9600 + ItemPriceCalculator.GetSellPrice((AccessoryData)null), AccountManager.Instance.Account.gold.Value);
        }

        [Fact]
        public void ConfirmingASaleWithNothingChosenOpensNoPopup()
        {
            // With no card chosen the confirm step opens no popup, so the last step is logged as
            // not found.
            string log = Play.Run(ToInventory.Concat(new[] { "InventoryScene.ButtonSellMode", "InventoryScene.ConfirmPopup", "SellPopup.ButtonSell" }), frames: 2700);
            Assert.Contains("[Tap] not found: SellPopup.ButtonSell", log);
            // Still the new account's 6 cards, so nothing was sold.
            Assert.Equal(6, AccountManager.Instance.Account.CharacterInventory.Count);
        }

        [Fact]
        public void SellingACardFromTheSellScreenRemovesItAndPaysItsPrice()
        {
            string log = Play.Run(Play.NewAccount.Concat(new[] { "MainLobby.OpenSell", "SellScene.selectedCharacter:spare1", "SellScene.sendSell" }), frames: 3500);
            Assert.Contains("POST /plugin/logicServer/character/sellCharacter", log);
            // 6 cards minus the sold spare1 gives 5.
            Assert.Equal(5, AccountManager.Instance.Account.CharacterInventory.Count);
            Assert.Null(AccountManager.Instance.Account.inventory.FindCharacter("spare1"));
            // The level 1 card's price, as the sell screen shows it.
            Assert.Equal(10000 + ItemPriceCalculator.GetSellPrice((CharacterData)null, 1), AccountManager.Instance.Account.gold.Value);
        }

        [Fact]
        public void ADeckSlotEditedByHandIsSavedWithTheChosenCard()
        {
            // OpenInventoryForOne:1 edits slot 1 of the first party, and the later asserts read
            // that same slot.
            string log = Play.Run(Play.NewAccount.Concat(new[] { "MainLobby.OpenDeckEdit", "DeckEditScene.OpenInventoryForOne:1", "spare1/CharacterElement.OnClick",
                "DeckEditScene.SetLocalDeck", "DeckEditScene.SaveDeck" }), frames: 3000);
            Assert.Contains("POST /plugin/logicServer/deck/saveAllDeck", log);
            Assert.Equal("spare1", AccountManager.Instance.Account.party.GetParty(0)[1].characterId);
        }

        static readonly string[] AutoDeckAndSave = Play.NewAccount.Concat(new[] { "MainLobby.OpenDeckEdit", "DeckEditScene.AutoDeckMake", "DeckEditScene.SaveDeck" }).ToArray();

        [Fact]
        public void AutoDeckIsSavedStrongestFirstAndTheScreenClosesOnTheReply()
        {
            string log = Play.Run(AutoDeckAndSave, frames: 2700);
            // The log must contain the serialized deck being sent.
            Assert.Contains("AllDeck : [[\"", log);
            var party = AccountManager.Instance.Account.party.GetParty(0);
            // Strength is the card's attackDamage plus its table template's breakAttackDamage; the
            // order must be non-increasing, e.g. 50, 40, 40 passes and 40, 50 fails.
            var power = party.Select(c => c.attackDamage + TableManager.Instance.GetDataByKey<CharacterData>(c.templateId).breakAttackDamage).ToArray();
            Assert.Equal(power.OrderByDescending(p => p), power);
            // Back in Lobby shows the deck screen closed when the save reply came.
            Assert.Equal("Lobby", SceneManager.Instance.GetLastScene());
        }

        static readonly string[] EnhanceWithoutMaterial = Play.NewAccount.Concat(new[] { "MainLobby.Enhancement", "Enhancement.SelectBaseCharacter",
            "CharacterElement.OnClick", "Enhancement.EvolutionButton" }).ToArray();

        [Fact]
        public void EnhancingWithoutMaterialSendsNothingAndKeepsTheButtonOff()
        {
            string log = Play.Run(EnhanceWithoutMaterial, frames: 2700);
            Assert.Contains("ResetMaterialCharacter()", log);
            var gold = UnityEngine.Object.FindObjectOfType<EnhanceGoldCalculator>();
            // With no material the needed gold is 0 while the full 10000 is shown as owned.
            Assert.Equal("0", gold.neededGold.text);
            Assert.Equal("10000", gold.hadGold.text);
            // The enhance button's collider stays disabled, so it cannot be tapped.
            Assert.False(UnityEngine.GameObject.Find("enhanceButton").GetComponent<UnityEngine.BoxCollider>().enabled);
            // Every card remains at level 1, so no enhancement was applied.
            Assert.All(AccountManager.Instance.Account.CharacterInventory.Values, c => Assert.Equal(1, c.level));
        }

        [Fact]
        public void LongPressOnAnInventoryCharacterOpensItsDetail()
        {
            string log = Play.Run(ToInventory.Concat(new[] { "CharacterElement.LongTimePass" }), frames: 2200);
            Assert.Contains("SceneManager.GoTo : CharacterDetail", log);
            Assert.Equal("CharacterDetail", SceneManager.Instance.GetLastScene());
            var shown = UnityEngine.Object.FindObjectOfType<CharacterDetailPrefab>().GetComponentInChildren<MainCardFrame>().characterInfo;
            // The detail frame shows the very object stored as detailedCharacter, not a copy.
            Assert.Same(SceneManager.Instance.detailedCharacter, shown);
            Assert.Contains(shown.characterId, AccountManager.Instance.Account.CharacterInventory.Keys);
        }

        /// <summary>
        /// Sorting by rank before tapping the first element makes the SSR card the base.
        /// </summary>
        static readonly string[] LimitBreakFirst = Play.NewAccount.Concat(new[] { "MainLobby.LimitBreak", "LimitBreakScene.SelectBaseCharacter",
            "LimitBreakInventory.SortList:sortingMenu/Rank", "CharacterElement.OnClick", "LimitBreakScene.EvolutionButton" }).ToArray();

        [Fact]
        public void LimitBreakWithoutEnoughGoldShowsThePriceAndSendsNothing()
        {
            Play.Run(LimitBreakFirst, frames: 3000);
            var scene = UnityEngine.Object.FindObjectOfType<LimitBreakScene>();
            var c = AccountManager.Instance.Account.CharacterInventory[scene.selectedBaseCharacter.name];
            // The rank sort puts the SSR first: 2 table materials at the SSR price.
            Assert.Equal(CharacterData.CardRank.SSR, TableManager.Instance.GetDataByKey<CharacterData>(c.templateId).rank);
            // 14000 needed against 10000 owned, so the limit break is refused.
            Assert.Equal("14000", scene.goldViewer.neededGold.text);
            // The count, the gold and the 8 materials stay untouched, showing nothing was spent.
            Assert.Equal(0, c.limitBreakCount);
            Assert.Equal(10000, AccountManager.Instance.Account.gold.Value);
            Assert.Equal(8, AccountManager.Instance.Account.MaterialInventory.Values.Sum(m => m.count));
        }

        [Fact]
        public void TransmissionWithoutMaterialSendsNothing()
        {
            string log = Play.Run(Play.NewAccount.Concat(new[] { "MainLobby.Transmission", "TransmissionScene.SelectBaseCharacter",
                "CharacterElement.OnClick", "TransmissionScene.EvolutionButton" }), frames: 2700);
            var scene = UnityEngine.Object.FindObjectOfType<TransmissionScene>();
            // A base was chosen but no material, so the awaken count stays 0 and the 10000 gold is
            // kept.
            Assert.NotNull(scene.currentBaseCharacter);
            Assert.Empty(scene.currentMaterialCharacters);
            Assert.Equal(0, scene.currentBaseCharacter.awakenCount);
            Assert.Equal(10000, AccountManager.Instance.Account.gold.Value);
        }

        static readonly string[] EnhanceWithSpare = Play.NewAccount.Concat(new[] { "MainLobby.Enhancement", "Enhancement.SelectBaseCharacter",
            "CharacterElement.OnClick", "Enhancement.SelectMaterialCharacter", "spare1/CharacterElement.OnClick", "Enhancement.CompleteSelectionCharacter", "Enhancement.EvolutionButton" }).ToArray();

        [Fact]
        public void EnhancingWithASpareCardRaisesTheBaseAndPaysTheShownPrice()
        {
            Play.Run(EnhanceWithSpare, frames: 4500);
            var raised = Assert.Single(AccountManager.Instance.Account.CharacterInventory.Values, c => c.level == 2);
            // The base gained the level; the spare used as material is not the one raised.
            Assert.NotEqual("spare1", raised.characterId);
            Assert.Equal("200", UnityEngine.Object.FindObjectOfType<EnhanceGoldCalculator>().neededGold.text);
            // 10000 minus the shown 200 gives 9800.
            Assert.Equal(9800, AccountManager.Instance.Account.gold.Value);
        }

        static readonly string[] LimitBreakSpare = Play.NewAccount.Concat(new[] { "MainLobby.LimitBreak", "LimitBreakScene.SelectBaseCharacter",
            "spare2/CharacterElement.OnClick", "LimitBreakScene.EvolutionButton" }).ToArray();

        [Fact]
        public void LimitBreakOfARareSpendsTheTableMaterialsAndTheShownGold()
        {
            Play.Run(LimitBreakSpare, frames: 3600);
            Assert.Equal(1, AccountManager.Instance.Account.CharacterInventory["spare2"].limitBreakCount);
            // The R price (3000) for one material kind: two Training Stones of five.
            Assert.Equal(7000, AccountManager.Instance.Account.gold.Value);
            // The 5 Training Stones (template 600000) less the 2 spent leave 3.
            Assert.Equal(3, AccountManager.Instance.Account.MaterialInventory.Values.Single(m => m.templateId == "600000").count);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<LimitBreakResult>());
        }

        static readonly string[] TransmitSpare = Play.NewAccount.Concat(new[] { "MainLobby.Transmission", "TransmissionScene.SelectBaseCharacter",
            "spare2/CharacterElement.OnClick", "TransmissionScene.SelectMaterialCharacter", "spare1/CharacterElement.OnClick",
            "TransmissionScene.CompleteSelectionCharacter", "TransmissionScene.EvolutionButton", "DialogConfirm.Yes" }).ToArray();

        [Fact]
        public void TransmissionWithACardOfTheSameKindAwakensTheBase()
        {
            Play.Run(TransmitSpare, frames: 4500);
            Assert.Equal(1, AccountManager.Instance.Account.CharacterInventory["spare2"].awakenCount);
            // spare1 was consumed as the material.
            Assert.DoesNotContain("spare1", AccountManager.Instance.Account.CharacterInventory.Keys);
            // 10000 minus the 2000 paid gives 8000.
            Assert.Equal(8000, AccountManager.Instance.Account.gold.Value);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<TransmissionResult>());
        }

        [Fact]
        public void TheRankSortButtonOrdersTheInventoryRarestFirst()
        {
            Play.Run(ToInventory.Concat(new[] { "WarriorInventory.SortList:sortingMenu/Rank" }), frames: 2000);
            var ranks = UnityEngine.Object.FindObjectOfType<Shield.Inventory.WarriorInventory>().itemList.Select(o => o.GetComponent<CharacterElement>().characterData.rank).ToList();
            Assert.Equal(ranks.OrderByDescending(r => r), ranks);
            // The rarest rank is SSR, and the new account holds one, so it must come first.
            Assert.Equal(CharacterData.CardRank.SSR, ranks[0]);
        }

        /// <summary>
        /// Starts one premium gacha draw; the tests below make the card inventory full first.
        /// </summary>
        static readonly string[] FullAtTheGacha = Play.NewAccount.Concat(new[] { "MainLobby.Gacha", "GachaScene.OnePremiumGacha" }).ToArray();

        [Fact]
        public void AFullCardInventoryIsExtendedForAStoneFromTheGacha()
        {
            // A limit of 6 equals the new account's 6 cards, so the inventory is already full at
            // the gacha.
            GameServer.Game.CharacterInventoryStart = 6;
            try
            {
                string log = Play.Run(FullAtTheGacha.Concat(new[] { "DialogExtendInventory.Extension", "DialogConfirm.Yes" }), frames: 2700);
                Assert.Contains("POST /plugin/logicServer/inventory/extendInventory", log);
                // No stack trace through DialogBase.Init may appear in the log.
                Assert.DoesNotContain("at DialogBase.Init", log);
                // The limit grows from 6 to 11 after the extension.
                Assert.Equal(11, AccountManager.Instance.Account.inventory.characterInventoryMaxCount);
                Assert.Equal(99, AccountManager.Instance.Account.GetStone());
                // Still 6 cards, so the draw itself never took place.
                Assert.Equal(6, AccountManager.Instance.Account.CharacterInventory.Count);
            }
            finally { GameServer.Game.CharacterInventoryStart = 100; }
        }

        /// <summary>
        /// accessory1 is the base and accessory2 the material; SellFirstAccessory continues from
        /// where this leaves off.
        /// </summary>
        static readonly string[] EnhanceAccessory = Play.NewAccount.Concat(new[] { "MainLobby.Accessory", "AccessoryEnhancement.OnBaseCardButton",
            "accessory1/AccessoryElement.OnClick", "AccessoryEnhancement.OnMaterialAccessoryButton", "accessory2/AccessoryElement.OnClick",
            "AccessoryEnhancement.CompleteSelectionMaterials", "AccessoryEnhancement.OnEnhanceButton", "AccessoryEnhancementResult.Enhance" }).ToArray();

        [Fact]
        public void EnhancingAnAccessoryWithAnotherRaisesItAndPaysThePopupsPrice()
        {
            string log = Play.Run(EnhanceAccessory, frames: 4000);
            // The scene opened on its enhancement tab with that tab's title.
            Assert.DoesNotContain("Exception", log);
            // titleImageSingle is a private field, read by reflection; it must be inactive when
            // the scene opens on the enhancement tab.
            Assert.False(((UnityEngine.GameObject)typeof(AccessoryScene).GetField("titleImageSingle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(UnityEngine.Object.FindObjectOfType<AccessoryScene>())).activeSelf);
            var left = Assert.Single(AccountManager.Instance.Account.AccessoryInventory.Values);
            Assert.Equal("accessory1", left.accessoryId);
            Assert.Equal(2, left.level);
            // Level 1 x 200 x the material's rank (R: 2).
            Assert.Equal(9600, AccountManager.Instance.Account.gold.Value);
        }

        [Fact]
        public void ExtractingAnAccessoryTurnsItIntoMaterial()
        {
            Play.Run(Play.NewAccount.Concat(new[] { "MainLobby.Accessory", "accessory2/AccessoryElement.OnClick", "ItemDetailPopup.Yes", "AccessoryExtractPopup.OnExtractButton" }), frames: 2700);
            // Extracting accessory2 leaves only accessory1.
            Assert.Equal("accessory1", Assert.Single(AccountManager.Instance.Account.AccessoryInventory.Values).accessoryId);
            // The new account's 8 materials plus one from the extraction gives 9.
            Assert.Equal(9, AccountManager.Instance.Account.MaterialInventory.Values.Sum(m => m.count));
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<Shield.Accessory.AccessoryExtractResult>());
        }

        [Fact]
        public void AnAccessoryIsEquippedFromTheEquipmentTabsCharacterDetail()
        {
            // Tapping a card from the accessory screen must go through CharacterDetail before the
            // slot-0 list is opened.
            string log = Play.Run(Play.NewAccount.Concat(new[] { "MainLobby.Accessory", "spare1/CharacterElement.OnClick", "AccessoryDetail.OpenAccessoryInventory:0", "accessory1/AccessoryElement.OnClick" }), frames: 2700);
            Assert.Contains("SceneManager.GoTo : CharacterDetail", log);
            Assert.True(AccountManager.Instance.Account.AccessoryInventory["accessory1"].equipped);
            // Both sides record the equipping: the accessory is flagged equipped and it sits in
            // spare1's slot 0.
            Assert.Equal("accessory1", AccountManager.Instance.Account.CharacterInventory["spare1"].accessories[0].accessoryId);
        }

        [Fact]
        public void ALockedSlotOpensNoAccessoryListAndEquipsNothing()
        {
            // Slot 1 is locked, so no accessory list opens and the tap on accessory1 is logged as
            // not found.
            string log = Play.Run(Play.NewAccount.Concat(new[] { "MainLobby.Accessory", "spare1/CharacterElement.OnClick", "AccessoryDetail.OpenAccessoryInventory:1", "accessory1/AccessoryElement.OnClick" }), frames: 2700);
            Assert.Contains("[Tap] not found: accessory1/AccessoryElement.OnClick", log);
            Assert.DoesNotContain("accessory/equipAccessory", log);
            Assert.All(AccountManager.Instance.Account.AccessoryInventory.Values, a => Assert.False(a.equipped));
        }

        [Fact]
        public void CraftingTheRareAccessorySpendsItsMaterialsAndTheShownGold()
        {
            // 70000 gold is exactly the craft price, so the gold ends at 0.
            GameServer.Game.GoldStart = 70000;
            try
            {
                // The craft list's first (the rank sort): 800002 (R), 3 Training Stones and a Spirit Stone, 70000 gold.
                Play.Run(Play.NewAccount.Concat(new[] { "MainLobby.Accessory", "ItemTemplate(Clone)/AccessoryElement.OnClick", "AccessoryCraft.Yes" }), frames: 2700);
                // 2 accessories plus the crafted one give 3; the new account already held one
                // 800002, hence 2 of that template.
                Assert.Equal(3, AccountManager.Instance.Account.AccessoryInventory.Count);
                Assert.Equal(2, AccountManager.Instance.Account.AccessoryInventory.Values.Count(a => a.templateId == "800002"));
                Assert.Equal(0, AccountManager.Instance.Account.gold.Value);
                // 8 materials less 3 Training Stones and 1 Spirit Stone leaves 4.
                Assert.Equal(4, AccountManager.Instance.Account.MaterialInventory.Values.Sum(m => m.count));
            }
            finally { GameServer.Game.GoldStart = 10000; }
        }

        [Fact]
        public void AFullCardInventorysSellChoiceOpensTheInventoryAndDrawsNothing()
        {
            GameServer.Game.CharacterInventoryStart = 6;
            try
            {
                string log = Play.Run(FullAtTheGacha.Append("DialogExtendInventory.Sell"), frames: 2400);
                // Choosing Sell goes to the Inventory screen without drawing, and the limit stays
                // 6.
                Assert.Equal("Inventory", SceneManager.Instance.GetLastScene());
                Assert.DoesNotContain("gacha/premiumGacha", log);
                Assert.Equal(6, AccountManager.Instance.Account.inventory.characterInventoryMaxCount);
            }
            finally { GameServer.Game.CharacterInventoryStart = 100; }
        }

        [Fact]
        public void InventoryOpensFromTheLobbyWithTheAccountsCharacters()
        {
            // Runs until the inventory tutorial flag is saved and "Loading complete" has appeared
            // at least twice (Split gives more than 2 pieces only then), not for a fixed frame
            // count.
            string log = Play.Run(ToInventory, l => l.Contains("SaveTutorialFlag() : Inventory") && l.Split("Loading complete").Length > 2);
            Assert.Contains("SceneManager.GoTo : Inventory", log);
            Assert.Equal("Inventory", SceneManager.Instance.GetLastScene());
            var warriors = UnityEngine.Object.FindObjectOfType<Shield.Inventory.WarriorInventory>();
            // The inventory shows exactly one element per card of the account.
            Assert.Equal(AccountManager.Instance.Account.CharacterInventory.Count, warriors.GetItemCount());
        }
    }
}
