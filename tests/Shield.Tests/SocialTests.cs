/*
 * Drives the game end to end for gacha, gift box, shop, settings, achievements, friends, the
 * developer scene, Google Play linking and device change. It checks three things: the client
 * account, the captured console log and the test server's replies. Most tests call Run, which puts
 * the new-account taps first so each test starts from a freshly made player. They then assert on
 * the AccountManager account and on the scene objects left after the last frame. Then acts on that
 * same state after a run and waits for a condition, so it must follow a Run. Helpers that change
 * static server settings put them back in finally blocks.
 */
using System.Linq;
using Xunit;

namespace Shield.Tests
{
    /// <summary>
    /// Joins the xUnit collection named engine, so xUnit runs these tests one after another with
    /// the other engine tests instead of in parallel; they all share static state such as the
    /// Runner, AccountManager and the GameServer.Game settings.
    /// </summary>
    [Collection("engine")]
    public class SocialTests
    {
        static readonly string[] Gacha = { "MainLobby.Gacha" };
        /// <summary>
        /// Both premium draws go through a confirmation dialog, hence the DialogConfirm.Yes after
        /// the gacha button.
        /// </summary>
        static readonly string[] OnePremium = { "GachaScene.OnePremiumGacha", "DialogConfirm.Yes" };
        static readonly string[] ElevenPremium = { "GachaScene.ElevenPremiumGacha", "DialogConfirm.Yes" };
        static readonly string[] GiftBox = { "Quickbar.OpenGiftBox" };
        static readonly string[] StonePopup = { "MainLobby.Shop", "ShopScene.onPurchaseStoneButton" };
        static readonly string[] Nickname = { "ConfigurationPopup.OnChangeNickNameButton" };
        static readonly string[] Settings = { "Quickbar.OpenSettingMenu" };
        static readonly string[] Achievements = { "MainLobby.Achievement" };
        /// <summary>
        /// Skips the draw effect and closes the result, which brings back the gacha screen so
        /// another draw can be tapped, as the too-few-stones test needs between its draws.
        /// </summary>
        static readonly string[] SkipToResult = { "GachaEffector.Skip", "GachaGettingCharacter.OK" };

        /// <summary>Runs the taps after the new account's, leaving 600 frames after the last.</summary>
        static string Run(params string[][] taps)
        {
            // The new-account taps always come first; with no arguments only they run, which Cheat
            // relies on.
            var all = Play.NewAccount.Concat(taps.SelectMany(t => t)).ToArray();
            // Allows 300 frames per tap plus two spare: for a total of 10 taps the run gets (10 +
            // 2) * 300 = 3600 frames.
            return Play.Run(all, null, (all.Length + 2) * 300);
        }

        /// <summary>After a run: does `act`, then runs frames until `until` holds (at most 600); returns the log.</summary>
        static string Then(System.Action act, System.Func<bool> until)
        {
            // The game and the test server print their steps and requests to the console, so this
            // writer collects only what the act and its frames print.
            var log = new System.IO.StringWriter();
            var stdout = System.Console.Out;
            System.Console.SetOut(log);
            // The finally puts the original Console.Out back even if act or a frame throws, so a
            // failing test does not leave later output redirected.
            try
            {
                act();
                // The condition is checked before each frame: one already true runs no frame, one
                // that never holds, like () => false, runs all 600, and each frame is followed by
                // a one-millisecond sleep.
                for (int i = 0; i < 600 && !until(); i++) { UnityEngine.StandIn.Runner.Frame(); System.Threading.Thread.Sleep(1); }
            }
            finally { System.Console.SetOut(stdout); }
            return log.ToString();
        }

        /// <summary>The store's answer "paid" for a product: only a test makes it.</summary>
        static void Paid(string productId) => IABManager.Instance().SendMessage("OnPurchaseSucceeded", "{\"productId\":\"" + productId + "\"}");

        /// <summary>
        /// Read through AccountManager on each use, so after a new run or a relaunch it is the
        /// account logged in then.
        /// </summary>
        static global::Account Account => AccountManager.Instance.Account;

        /// <summary>The message key of the dialog shown (the first one open), or null.</summary>
        static string Dialog() => UnityEngine.Object.FindObjectOfType<DialogBase>()?.content.GetComponent<RecursiveLocalize>().key;

        static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        /// <summary>The ids of the characters on the shown (active) cards under the first active T.</summary>
        static string[] Shown<T>() where T : UnityEngine.Component => Find<T>().GetComponentsInChildren<MainCardFrame>().Select(c => c.characterInfo.characterId).ToArray();

        /// <summary>
        /// The ids the effector holds for the current draw, in its order; the Assert.Equal calls
        /// that compare them with shown cards therefore also check the order.
        /// </summary>
        static string[] Drawn() => Find<Shield.Gacha.GachaEffector>().gachaCharacters.Select(c => c.characterId).ToArray();

        /// <summary>The result popup shows the drawn cards; its OK leads back to the gacha screen.</summary>
        static void ResultShowsThenOkLeadsBack(string[] drawn)
        {
            // Arrays are compared element by element, so the popup's active cards must follow the
            // draw's order.
            Assert.Equal(drawn, Shown<Shield.Gacha.GachaGettingCharacter>());
            // Waits until the popup is gone; the asserts after it check that the effector closed
            // with it and the gacha screen remains.
            Then(() => UnityEngine.StandIn.Runner.Tap("GachaGettingCharacter.OK"), () => Find<Shield.Gacha.GachaGettingCharacter>() == null);
            Assert.Null(Find<Shield.Gacha.GachaGettingCharacter>());
            Assert.Null(Find<Shield.Gacha.GachaEffector>());
            Assert.NotNull(Find<Shield.Gacha.GachaUI>());
        }

        [Fact]
        public void PremiumGachaShowsTheCardAtItsGateThenItsDetailAndTheCardReachesTheInventory()
        {
            // Touch and Jump step through the effect until the drawn card stands at its gate,
            // where Shown on the effector lists it.
            string log = Run(Gacha, OnePremium, new[] { "GachaEffector.Touch", "GachaEffector.Jump" });
            Assert.Contains("POST /plugin/logicServer/gacha/premiumGacha", log);
            // The eleven-draw test's 100 - 50 = 50 shows a new account has 100 stones, so a single
            // premium draw costs 100 - 95 = 5.
            Assert.Equal(95, Account.GetStone());
            // A new account holds 6 characters (17 - 11 in the eleven-draw test), so one card
            // makes 7.
            Assert.Equal(7, Account.CharacterInventory.Count);
            string[] drawn = Drawn();
            Assert.Equal(drawn, Shown<Shield.Gacha.GachaEffector>());
            // The next tap ends the draw: a single premium card opens its character detail.
            Then(() => UnityEngine.StandIn.Runner.Tap("GachaEffector.Jump"), () => Find<CharacterDetailPrefab>() != null);
            // Only the first id is checked, the single card of this draw.
            Assert.Equal(drawn[0], Find<CharacterDetailPrefab>().character.characterId);
            Assert.True(Find<CharacterDetailPrefab>().isGacha);
            Then(() => UnityEngine.StandIn.Runner.Tap("GachaScene.CloseCharacterDetail"), () => Find<CharacterDetailPrefab>() == null);
            Assert.Null(Find<CharacterDetailPrefab>());
            Assert.NotNull(Find<Shield.Gacha.GachaUI>());
        }

        [Fact]
        public void ElevenPremiumGachaSpendsFiftyStonesForElevenCardsShownInTheResult()
        {
            Run(Gacha, ElevenPremium);
            Assert.Equal(50, Account.GetStone());
            // 6 starting characters plus the 11 drawn.
            Assert.Equal(17, Account.CharacterInventory.Count);
            string[] drawn = Drawn();
            Assert.Equal(11, drawn.Length);
            // Skip jumps past the effect straight to the result popup.
            Then(() => UnityEngine.StandIn.Runner.Tap("GachaEffector.Skip"), () => Find<Shield.Gacha.GachaGettingCharacter>() != null);
            ResultShowsThenOkLeadsBack(drawn);
        }

        [Fact]
        public void NormalGachaSpendsThePointsForAsManyDrawsAsTheyPayAndShowsThemAtTheGate()
        {
            Run(Gacha, new[] { "GachaScene.NormalGacha", "DialogConfirm.Yes", "GachaEffector.Touch", "GachaEffector.Jump" });
            // Normal draws spend gacha points, not stones; 100 points remain and 8 = 6 + 2
            // characters, so this account's points paid for two draws.
            Assert.Equal(100, Account.gachaPoint.Value);
            Assert.Equal(8, Account.CharacterInventory.Count);
            string[] drawn = Drawn();
            // For a normal draw the cards at the gate sit under NormalGachaController, not under
            // the effector.
            Assert.Equal(drawn, Shown<Shield.Gacha.NormalGachaController>());
            Then(() => UnityEngine.StandIn.Runner.Tap("GachaEffector.Jump"), () => Find<Shield.Gacha.GachaGettingCharacter>() != null);
            // The draw ended by itself: its skip button, which would show the result again, is gone.
            var skip = (UnityEngine.GameObject)typeof(Shield.Gacha.GachaEffector).GetField("skipButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Find<Shield.Gacha.GachaEffector>());
            Assert.False(skip.activeSelf);
            ResultShowsThenOkLeadsBack(drawn);
        }

        [Fact]
        public void TimeGachaGivesACardAndSetsTheNextTime()
        {
            // The time gacha needs no confirm dialog; Skip goes straight to the result.
            Run(Gacha, new[] { "GachaScene.TimeGacha", "GachaEffector.Skip" });
            Assert.Equal(7, Account.CharacterInventory.Count);
            // Compared with the local clock, so the stored next time must lie after the moment of
            // this assert.
            Assert.True(Account.expectedNextTimeGachaDate.Value > System.DateTime.Now);
            string[] drawn = Drawn();
            Assert.Single(drawn);
            ResultShowsThenOkLeadsBack(drawn);
        }

        [Fact]
        public void PremiumGachaWithTooFewStonesAsksToGoToTheShopAndSendsNothing()
        {
            // Two eleven draws spend 2 * 50 = 100 stones, leaving 0; SkipToResult returns to the
            // gacha screen between draws, and the final single draw must be refused before any
            // request.
            string log = Run(Gacha, ElevenPremium, SkipToResult, ElevenPremium, SkipToResult, OnePremium);
            // Counts by splitting: n occurrences give n + 1 pieces, so 2 means only the two eleven
            // draws reached the server.
            Assert.Equal(2, log.Split("POST /plugin/logicServer/gacha/").Length - 1);
            Assert.Equal(0, Account.GetStone());
            Assert.Equal("StoneNotEnoughGoToShop", Dialog());
        }
    
        [Fact]
        public void GiftBoxReceiveAllTakesEveryGiftAndTheStones()
        {
            Run(GiftBox);
            // Each Run starts a new account, so this first run only reads what a new account's
            // gift box holds; the test relies on the second run's account getting the same gifts.
            int gifts = Account.GiftBox.Count;
            // Expected stones after receiving all: the current stones plus the amount of every
            // freeStone gift.
            int stones = Account.GetStone() + Account.GiftBox.Values.Where(g => g.Type == Shield.GiftBox.GiftType.freeStone).Sum(g => g.amount);
            // Makes sure the gifts include stones, so the later equality proves they were
            // credited.
            Assert.True(stones > Account.GetStone());
            string log = Run(GiftBox, new[] { "GiftList.ReceiveAllGift" });
            Assert.Contains("POST /plugin/logicServer/gift/receiveAllGift", log);
            Assert.Empty(Account.GiftBox);
            // Every received gift moves into the scene's history list, so its size equals the gift
            // count read before.
            Assert.Equal(gifts, UnityEngine.Object.FindObjectOfType<GiftBoxScene>().historyList.Count);
            Assert.Equal(stones, Account.GetStone());
            Assert.Equal("GiftAllReciveContent", Dialog());
            // The list tab shows no row and its empty label.
            var list = Find<Shield.GiftBox.GiftList>();
            // The true argument includes inactive children, so even a hidden row would fail this
            // check.
            Assert.Empty(list.grid.GetComponentsInChildren<GiftElement>(true));
            Assert.True(list.emptyLabel.activeSelf);
        }

        [Fact]
        public void GiftBoxReceiveOneTakesThatGiftIntoTheHistory()
        {
            Run(GiftBox);
            int gifts = Account.GiftBox.Count;
            // The test does not choose which gift is taken; it reads the taken gift's id back from
            // the history.
            string log = Run(GiftBox, new[] { "GiftList.ReceiveGift:GiftElement" });
            Assert.Contains("POST /plugin/logicServer/gift/receiveGift", log);
            Assert.Equal(gifts - 1, Account.GiftBox.Count);
            var history = Find<GiftBoxScene>().historyList;
            Assert.Single(history);
            // The rest stay as rows of the list; the taken one is gone from it.
            var rows = Find<Shield.GiftBox.GiftList>().grid.GetComponentsInChildren<GiftElement>(true);
            Assert.Equal(gifts - 1, rows.Length);
            // The taken gift is matched by giftId against every remaining row.
            Assert.DoesNotContain(rows, r => r.gift.giftId == history[0].giftId);
        }
    
        [Fact]
        public void StonePurchaseTheStoreLeavesUnpaidBuysNothingAndAPaidOneCreditsTheStones()
        {
            // The store's answer is no player's: a tap reaches it neither as a button nor through SendMessage.
            string log = Run(StonePopup, new[] { "SelectAgePopup.OnAge20Button", "DialogConfirm.Yes", "PurchaseStoneElement.onPurchaseButton",
                "IABManager.OnPurchaseSucceeded:{}", "Transform@IABManager.SendMessage:OnPurchaseSucceeded" });
            // Both attempts to reach the purchase callback by a tap are logged as not found, so no
            // tap could have paid.
            Assert.Contains("[Tap] not found: IABManager.OnPurchaseSucceeded:{}", log);
            Assert.Contains("[Tap] not found: Transform@IABManager.SendMessage:OnPurchaseSucceeded", log);
            Assert.Contains("POST /plugin/logicServer/shop/getCumulativePurchasedCash", log);
            // The purchase button started the store flow, which failed because no Paid call was
            // made; hence no buyStone request and no cash stones.
            Assert.Contains("IABManager.OnPurchaseFailed : not paid", log);
            Assert.DoesNotContain("shop/buyStone", log);
            Assert.Equal(0, Account.cashStone.Value);
            // Sends the success message for stone_030; waiting on cashStone lets the buyStone
            // request come back before the asserts.
            log = Then(() => Paid("stone_030"), () => Account.cashStone.Value > 0);
            Assert.Contains("POST /plugin/logicServer/shop/buyStone", log);
            // The product stone_030 credits 30 cash stones.
            Assert.Equal(30, Account.cashStone.Value);
        }

        [Fact]
        public void StonePurchaseOverTheAgeLimitShowsItsDialogAndAsksNoStore()
        {
            Run(StonePopup, new[] { "SelectAgePopup.OnAge16Button", "DialogConfirm.Yes" });
            // Each Paid waits for its own credit: with i = 2 the third call waits until cashStone
            // is 100 * 3 = 300. Then runs within the iteration, so the lambda sees that
            // iteration's i.
            for (int i = 0; i < 3; i++)
                Then(() => Paid("stone_100"), () => Account.cashStone.Value == 100 * (i + 1));
            // Waits for the over-limit dialog to open rather than for a fixed number of frames.
            string log = Then(() => UnityEngine.StandIn.Runner.Tap("PurchaseStoneElement.onPurchaseButton"), () => Dialog() == "PaymentOverDescription");
            Assert.Contains("POST /plugin/logicServer/shop/getCumulativePurchasedCash", log);
            Assert.Equal(5400, Account.cash.Value);
            Assert.Equal("PaymentOverDescription", Dialog());
            // No IABManager.PurchaseItem line: the limit stopped the purchase before the store was
            // asked.
            Assert.DoesNotContain("IABManager.PurchaseItem", log);
        }

        [Fact]
        public void BundlePurchaseSpendsStonesAndSendsTheItemsToTheGiftBox()
        {
            string log = Run(new[] { "MainLobby.Shop", "ShopScene.PurchaseBundleItem:bundle-starter" });
            Assert.Contains("POST /plugin/logicServer/shop/buyBundleShopItem", log);
            // 100 - 90 = 10 stones for the bundle; its three items arrive as gifts with the
            // message Starter pack rather than in the inventory.
            Assert.Equal(90, Account.GetStone());
            Assert.Equal(3, Account.GiftBox.Values.Count(g => g.message == "Starter pack"));
            Assert.Equal("PurchaseCompleteDescription", Dialog());
        }
    
        [Fact]
        public void NicknameChangeFromTheSettingsReachesTheServerAndTheAccount()
        {
            // set_value types the name into the input before the change button is tapped.
            string log = Run(Settings, Nickname, new[] { "UIInput.set_value:Kenshiro", "ChangeNickName.OnChangeButton" });
            Assert.Contains("POST /plugin/logicServer/user/changeNickname", log);
            Assert.Equal("Kenshiro", Account.nickname);
        }

        [Fact]
        public void AnEmptyNicknameShowsItsDialogAndSendsNothing()
        {
            string log = Run(Settings, Nickname, new[] { "ChangeNickName.OnChangeButton" });
            Assert.DoesNotContain("changeNickname", log);
            // Tester is the new account's nickname, left as it was because the empty input was
            // refused before any request.
            Assert.Equal("Tester", Account.nickname);
            Assert.Equal("InvalidNickname", Dialog());
        }
    
        [Fact]
        public void HelpDeskAndLegalPagesOpenFromTheSettings()
        {
            // The help desk shows up as Helpshift calls, and the privacy page as the editor web
            // view's start line with the server URL.
            string log = Run(Settings, new[] { "WebViewManager.EndWebView", "ConfigurationPopup.OnQuestionsButton", "ConfigurationPopup.OnPrivacyPolicyButton" });
            Assert.Contains("Helpshift.updateMetaData", log);
            Assert.Contains("Helpshift.showFAQs", log);
            Assert.Contains("Editor Webview Start" + CServer.Instance.ServerURL + "/web/privacy", log);
        }
    
        [Fact]
        public void AchievementRewardIsReceivedFromTheServerAndShown()
        {
            // Tapping StopAndDestroyEffect on the first element is what leads to the
            // receiveAchievementReward request.
            string log = Run(Achievements, new[] { "AchievementElement.StopAndDestroyEffect" });
            Assert.Contains("POST /plugin/logicServer/tutorial/getAchievementList", log);
            Assert.Contains("POST /plugin/logicServer/tutorial/receiveAchievementReward", log);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<RewardPopup>());
            // Each of the three sets gets its nine rows and set reward from the server; the later two wait locked.
            Assert.DoesNotContain("servertable count", log);
            Assert.DoesNotContain("achievementList is null", log);
            var lists = Find<AchievementScene>().achievementList;
            Assert.All(lists, l => Assert.Equal(10, l.achievementList.Count));
            // Skip(1) leaves the second and third sets; both must still be Locked while the first
            // is open.
            Assert.Equal(new[] { Shield.Achievement.AchievementState.Locked, Shield.Achievement.AchievementState.Locked }, lists.Skip(1).Select(l => l.achievementState));
        }

        [Fact]
        public void AnAchievementMovesToItsTargetScene()
        {
            // For a new account the element this tap picks has SelectMission as its target scene.
            string log = Run(Achievements, new[] { "AchievementScene.MoveScene:AchievementElement" });
            Assert.Contains("SceneManager.GoTo : SelectMission", log);
        }
    
        [Fact]
        public void APRecoveryFromTheShopIsPaidWithAStone()
        {
            string log = Run(new[] { "MainLobby.Shop", "ShopScene.CreateAPShortagePopup", "DialogConfirm.Yes" });
            Assert.Contains("POST /plugin/logicServer/user/chargeAP", log);
            // The recovery costs one stone: 100 leaves 99.
            Assert.Equal(99, Account.GetStone());
        }
    
        [Fact]
        public void FriendListShowsTheEmptyRequestListTheServerSent()
        {
            // Opening the requested-list tab is what fetches the request list from the server.
            string log = Run(new[] { "Quickbar.OpenFriendList", "FriendListScene.OnTabButton:RequestedList" });
            Assert.Contains("POST /plugin/logicServer/friend/getFriendRequestList", log);
            var scene = UnityEngine.Object.FindObjectOfType<FriendListScene>();
            Assert.Empty(Account.RequestFriendList);
            // With no requests the empty cover shows, labelled with the EmptyFriendRequest key.
            Assert.True(scene.EmptyCover.activeSelf);
            Assert.Equal("EmptyFriendRequest", scene.EmptyCoverLabel.key);
        }
    
        [Fact]
        public void ScreenSleepLanguageAndVolumeOptionsAreSavedInPlayerPrefs()
        {
            // A slider's volume is saved when its thumb is let go.
            Run(Settings, new[] { "ConfigurationPopup.OnOptionButton", "CommonOptions.ScreenNeverSleepOFF", "UIPopupList.set_value:English", "CommonOptions.OnChangeLocale",
                "BGMSoundSlider/UISlider.set_value:0.8", "BGMSoundSlider/UISlider.OnPress:false", "effectSoundSlider/UISlider.set_value:0.2" });
            // ScreenNeverSleepOFF stores OFF and gives the screen back the system sleep timeout.
            Assert.Equal("OFF", UnityEngine.PlayerPrefs.GetString("ScreenNeverSleep"));
            Assert.Equal(UnityEngine.SleepTimeout.SystemSetting, UnityEngine.Screen.sleepTimeout);
            Assert.Equal("English", UnityEngine.PlayerPrefs.GetString("Language"));
            Assert.Equal(0.8f, UnityEngine.PlayerPrefs.GetFloat("BGMSoundVolume"));
            // The effect slider got no OnPress:false, so its volume never reached PlayerPrefs.
            Assert.False(UnityEngine.PlayerPrefs.HasKey("EffectSoundVolume"));
        }
    

        /// <summary>Runs with new accounts starting with `ap` AP on the server (as GAMESERVER_AP does).</summary>
        static string WithStartAP(int ap, System.Func<string> run)
        {
            // StartAP is static on the test server and is reset to -1 even if run throws, so the
            // next test's new accounts are not affected.
            GameServer.Game.StartAP = ap;
            try { return run(); }
            finally { GameServer.Game.StartAP = -1; }
        }

        [Fact]
        public void APShortageAtTheMissionIsRecoveredWithASmallPotionAndTheMissionStarts()
        {
            // With 0 AP the start opens the shortage popup; UseSmall picks the small potion, the
            // confirm spends it through chargeAP, then the deck's start button succeeds.
            string log = WithStartAP(0, () => Run(Play.ToMission, new[] { "APBPShortagePopup.UseSmall:Small", "DialogConfirm.Yes", "SelectMission.OnSelectDeck:startButton" }));
            Assert.Contains("POST /plugin/logicServer/user/chargeAP", log);
            Assert.Equal(2, Account.APPotion.smallPotion);
            // The popup closed once the potion was used.
            Assert.Null(Find<APBPShortagePopup>());
            Assert.Contains("POST /plugin/logicServer/story/startMission", log);
            Assert.Contains("SceneManager.GoTo : Storymode", log);
        }

        [Fact]
        public void AMissionTheServerRefusesForWantOfAPOpensTheShortagePopup()
        {
            // The client still counts AP the server no longer has (spent elsewhere): the server's refusal opens the popup.
            string log = WithStartAP(0, () => Play.Run(Play.NewAccount.Concat(Play.ToMission), l => { if (l.Contains("InitDecks()")) Account.AP.Value = 30; return false; }, 4200));
            // The -> APNotEnough line marks the server's refusal.
            Assert.Contains("-> APNotEnough", log);
            Assert.NotNull(Find<APBPShortagePopup>());
            Assert.DoesNotContain("GoTo : Storymode", log);
        }

        [Fact]
        public void TheNinthAchievementRewardBringsTheSetRewardAndOpensTheNextCategory()
        {
            // The same two taps repeated nine times and flattened into eighteen: receive a reward,
            // then close its popup.
            var each = Enumerable.Repeat(new[] { "AchievementElement.StopAndDestroyEffect", "RewardPopup.Close" }, 9).SelectMany(t => t).ToArray();
            string log = Run(Achievements, each, new[] { "RewardPopup.Close" });
            // The ninth reward's popup asks for the set reward (the category's tenth row); its own popup moves to the next tab.
            Assert.Equal(10, log.Split("tutorial/receiveAchievementReward").Length - 1);
            var scene = UnityEngine.Object.FindObjectOfType<AchievementScene>();
            Assert.Equal(Shield.Achievement.AchievementState.Completed, scene.achievementList[0].achievementState);
            Assert.Equal(1, scene.currentTabIndex);
            // The second set, now the open tab, goes from Locked to None.
            Assert.Equal(Shield.Achievement.AchievementState.None, scene.achievementList[1].achievementState);
        }
    
        static readonly string[] Requests = { "Quickbar.OpenFriendList", "FriendListScene.OnTabButton:RequestedList" };
        /// <summary>
        /// Accepting goes through an item confirm dialog on the first cloned request row.
        /// </summary>
        static readonly string[] Accept = { "FriendListScene.PopupAcceptFriend:rowTemplate(Clone)", "DialogItemConfirm.Yes" };

        /// <summary>Another new player (a first run) asks the next new player to be friends once that one has logged in.</summary>
        static string Befriended(params string[][] taps)
        {
            // The first player's run stops once loading completes; its session key is kept so the
            // request can be sent as that player.
            Play.Run(Play.NewAccount, l => l.Contains("Loading complete"));
            string other = CServer.Instance.SessionKey;
            bool sent = false;
            var all = Play.NewAccount.Concat(taps.SelectMany(t => t)).ToArray();
            return Play.Run(all, l =>
            {
                // The request is sent once the second player's run logs GoTo : LoadTitle, calling
                // the test server directly with the first player's session key and the new
                // player's user code. sent becomes true only when the reply contains "ok", so a
                // refused call is tried again on a later line.
                if (!sent && l.Contains("GoTo : LoadTitle"))
                    sent = Play.Server.Handle("/plugin/logicServer/friend/requestFriend", new System.Collections.Generic.Dictionary<string, string> {
                        { "sessionKey", other }, { "userCode", Account.userCode } }, null, null).Contains("\"ok\"");
                // False on every line, so the run is never cut short.
                return false;
            }, (all.Length + 2) * 300);
        }

        [Fact]
        public void ARejectedFriendRequestLeavesNoRequestAndNoFriend()
        {
            string log = Befriended(Requests, new[] { "FriendListScene.PopupRejectFriend:rowTemplate(Clone)", "DialogItemConfirm.Yes" });
            Assert.Contains("POST /plugin/logicServer/friend/rejectFriend", log);
            Assert.Empty(Account.RequestFriendList);
            Assert.Empty(Account.FriendList);
            // The request view's row count must also drop to zero.
            Assert.Equal(0, UnityEngine.Object.FindObjectOfType<FriendListScene>().friendRequestView.rowCount);
        }

        [Fact]
        public void BreakingUpWithAFriendRemovesItFromTheListAndTheServer()
        {
            string log = Befriended(Requests, Accept, new[] { "FriendListScene.OnTabButton:FriendList", "FriendListScene.PopupRemoveFriend:rowTemplate(Clone)", "DialogItemConfirm.Yes" });
            Assert.Contains("POST /plugin/logicServer/friend/acceptFriend", log);
            Assert.Contains("POST /plugin/logicServer/friend/breakUpFriend", log);
            Assert.Empty(Account.RequestFriendList);
            Assert.Empty(Account.FriendList);
            // Asks the test server directly; an empty result array shows the break-up was stored
            // on the server too.
            string list = Play.Server.Handle("/plugin/logicServer/friend/getFriendList", new System.Collections.Generic.Dictionary<string, string> { { "sessionKey", CServer.Instance.SessionKey } }, null, null);
            Assert.Contains("\"result\":[]", list);
        }
    
        /// <summary>No game code opens the developer scene: the developer loads it through the scene manager after the login.</summary>
        static CheatScene Cheat()
        {
            // Run with no taps only creates and logs in the new account.
            Run();
            // GoTo is called directly rather than through a tap; frames then run until the scene's
            // object exists.
            Then(() => SceneManager.Instance.GoTo(SceneName.CHEATSCENE), () => UnityEngine.Object.FindObjectOfType<CheatScene>() != null);
            return UnityEngine.Object.FindObjectOfType<CheatScene>();
        }

        [Fact]
        public void TheCheatScenesMaterialGrantGivesAHundredOfEachListedMaterial()
        {
            Cheat();
            // The condition never holds, so all 600 frames run and the create and list requests
            // can finish.
            string log = Then(() => UnityEngine.StandIn.Runner.Tap("CheatScript.CheatActive"), () => false);
            Assert.Contains("POST /plugin/logicServer/item/createItem", log);
            Assert.Contains("POST /plugin/logicServer/inventory/getItemList", log);
            // At least 100, so the check does not depend on what the account held before.
            foreach (string id in new[] { "600000", "600001", "600005", "600014", "600058" })
                Assert.True(Account.inventory.FindMaterialByTemplateId(id).count >= 100, id);
        }

        [Fact]
        public void TheCheatSceneCreatesTheSelectedCharactersAndReturnsToTheLobby()
        {
            var cheat = Cheat();
            int before = Account.CharacterInventory.Count;
            // The first character data entry in the table's order; its template id is also the
            // toggle's object name under selectGrid.
            string id = TableManager.Instance.GetTable<CharacterData>().Values.Cast<CharacterData>().First().templateId.ToString();
            var toggle = cheat.selectGrid.transform.Find(id).gameObject;
            // The button's toggle, switched on, reports its template id.
            toggle.GetComponent<UIToggle>().value = true;
            // The toggle is switched on before selectCharacter is called with it, and the count
            // label then reads 1.
            cheat.selectCharacter(id, toggle);
            Assert.Equal("1", cheat.count.text);
            // Waits until the runner has loaded Lobby, the scene the tool goes to after the create
            // request.
            string log = Then(() => UnityEngine.StandIn.Runner.Tap("CheatScene.SendCreate"), () => UnityEngine.StandIn.Runner.LoadedScene == "Lobby");
            Assert.Contains("POST /plugin/logicServer/character/createCharacter", log);
            Assert.Contains("SceneManager.GoTo : Lobby", log);
            // The developer's tool changes no local state: the server holds the new character.
            string list = Play.Server.Handle("/plugin/logicServer/inventory/getCharacterList", new System.Collections.Generic.Dictionary<string, string> { { "sessionKey", CServer.Instance.SessionKey } }, null, null);
            // Counts the templateId keys in the server's list, one per character, so there must be
            // exactly one more than before.
            Assert.Equal(before + 1, list.Split("\"templateId\"").Length - 1);
        }
    

        [Fact]
        public void TheCheatScenesAccessoryGrantCreatesTheAccessoriesAndThenTheMaterials()
        {
            var cheat = Cheat().GetComponentInChildren<CheatScript>();
            int before = Account.AccessoryInventory.Count;
            // Calls CreateAccessory on the scene's CheatScript and waits for the accessories to
            // grow and material 600000 to reach 100; while that material is missing, ?.count is
            // null, the comparison is false and waiting goes on.
            string log = Then(() => cheat.CreateAccessory(new System.Collections.Generic.List<string> { "800001", "800002" }),
                () => Account.AccessoryInventory.Count > before && Account.inventory.FindMaterialByTemplateId("600000")?.count >= 100);
            Assert.Contains("POST /plugin/logicServer/accessory/createAccessory", log);
            Assert.Contains("POST /plugin/logicServer/inventory/getAccessoryList", log);
            Assert.Contains("POST /plugin/logicServer/item/createItem", log);
            // Two ids in, two accessories more.
            Assert.Equal(before + 2, Account.AccessoryInventory.Count);
        }

        static readonly string[] GooglePopup = { "MainLobby.OpenGoogleLoginPopup", "GooglePlayPopup.Authenticate" };

        [Fact]
        public void GooglePlayLinkMakesTheRelaunchLogInThroughGoogleAndTheUnlinkGivesADeviceIdBack()
        {
            string log = Run(GooglePopup);
            Assert.Contains("POST /plugin/logicServer/user/associateSNS", log);
            Assert.Equal("AssociatedSNS", Dialog());
            // Linking clears the stored device id; the user id is kept to compare after the
            // relaunch.
            Assert.Equal("", AccountManager.Instance.GetDeviceID());
            string userId = AccountManager.Instance.GetUserID();
            // The next start signs in to Google and logs in with its player id.
            log = Play.Run(new[] { "Title.OnTouchToPlay", "MainLobby.OpenGoogleLoginPopup", "GooglePlayPopup.Dissociate" },
                l => l.Contains("dissociateSNS") && AccountManager.Instance.GetLoginType() == "none", 2400, relaunch: true);
            // The relaunch stops once dissociateSNS is logged and the login type is back to none;
            // its title touch must log in through Google as the same user.
            Assert.Contains("OnTouchToPlay() : Google", log);
            Assert.Contains("Google Play sign-in : " + UnityEngine.Social.localUser.id, log);
            Assert.Contains("SceneManager.GoTo : Lobby", log);
            Assert.Contains("isGoogleLogined : True", log);
            Assert.Equal(userId, AccountManager.Instance.GetUserID());
            // The unlink stores a device id again.
            Assert.NotEqual("", AccountManager.Instance.GetDeviceID());
        }

        [Fact]
        public void AGooglePlayerSignedInAlreadyLogsInWithATouchBackAtTheTitle()
        {
            // The device change's dialog leads back to the title, where Google is signed in still.
            string log = Run(GooglePopup, new[] { "DialogBase.Close" }, Settings, KeyTaps, new[] { "DialogBase.Close", "Title.OnTouchToPlay" });
            // Looks only at the log after the last title touch, the one after the device change
            // dialog closes.
            string back = log.Substring(log.LastIndexOf("[Tap] Title.OnTouchToPlay"));
            Assert.Contains("OnTouchToPlay() : Google", back);
            Assert.Contains("user/login", back);
            Assert.Contains("SceneManager.GoTo : BundleScene", back);
        }

        [Fact]
        public void AGoogleAccountLinkedToAnotherPlayerShowsItsDialogAndKeepsTheDeviceLogin()
        {
            Run(GooglePopup);
            // The first new account linked the Google id; its session key is kept for the cleanup.
            string other = CServer.Instance.SessionKey;
            try
            {
                // A second new account tries the same Google id and is refused.
                Run(GooglePopup);
                Assert.Equal("AlreadyExistsAssociation", Dialog());
                Assert.Equal("none", AccountManager.Instance.GetLoginType());
                Assert.NotEqual("", AccountManager.Instance.GetDeviceID());
            }
            finally
            {
                // Unlinks the first account on the server whatever the asserts did, so the Google
                // id is free for later tests that link it.
                Play.Server.Handle("/plugin/logicServer/user/dissociateSNS", new System.Collections.Generic.Dictionary<string, string> {
                    { "sessionKey", other }, { "associationType", "google" }, { "associationId", UnityEngine.Social.localUser.id } }, null, null);
            }
        }

        /// <summary>
        /// Opens the device change page, enters and validates the password and its confirmation,
        /// then asks for a key.
        /// </summary>
        static readonly string[] KeyTaps = { "ConfigurationPopup.OnDeviceChangeButton", "UIInput@password.set_value:abc123", "DeviceChange.ValidatePassword:abc123",
            "UIInput@passwordConfirm.set_value:abc123", "DeviceChange.ValidatePasswordConfirm:abc123", "DeviceChange.GoDeviceChange" };

        [Fact]
        public void ADeviceChangePasswordOfTheWrongFormGetsNoKey()
        {
            // The same steps with Abc123, which the password check refuses: a Password Error line,
            // no key request and no dialog open.
            string log = Run(Settings, KeyTaps.Select(t => t.Replace("abc123", "Abc123")).ToArray());
            Assert.Contains("Password Error", log);
            Assert.DoesNotContain("getDeviceChangeKey", log);
            Assert.Null(UnityEngine.Object.FindObjectOfType<DialogBase>());
        }

        /// <summary>A fresh install (no PlayerPrefs) enters an ID and password on the title's account continue dialog.</summary>
        static string[] Continue(string key) => new[] { "DialogConfirm.No", "Title.OpenContinueAccountDialog", "UIInput@continueId.set_value:" + key,
            "UIInput@continuePassword.set_value:abc123", "DialogAccount.ValidateContinue", "DialogAccount.ConfirmContinue" };

        [Fact]
        public void DeviceChangeKeyEnteredOnAFreshInstallLogsIntoThatAccount()
        {
            // Gets a device change key for this new account, whose user id the fresh install must
            // end up with.
            string log = Run(Settings, KeyTaps);
            string userId = AccountManager.Instance.GetUserID();
            Assert.Contains("POST /plugin/logicServer/user/getDeviceChangeKey", log);
            Assert.Equal("DeviceChangeCompleteTitle", UnityEngine.Object.FindObjectOfType<DialogBase>().title.GetComponent<RecursiveLocalize>().key);
            // The completion dialog shows the key the server gave; the server's console shows it too, for a host user.
            string key = System.Text.RegularExpressions.Regex.Match(Dialog(), "ffff00\\](\\d+)").Groups[1].Value;
            // The key is the digits after the ffff00] markup in the dialog text; an empty match
            // means none was shown.
            Assert.NotEqual("", key);
            // The server's console line pairs the nickname and user code with the same key.
            Assert.Contains("device change key for Tester (" + Account.userCode + "): " + key, log);
            // Without the new-account taps the run starts at the title; Continue enters the key
            // with the password abc123, GoContinue confirms, and the run stops when loading
            // completes.
            log = Play.Run(Continue(key).Append("DialogAccount.GoContinue"), l => l.Contains("Loading complete"), 3000);
            Assert.Contains("POST /plugin/logicServer/user/deviceChange", log);
            // No createUser: the install logged into the existing account instead of making one.
            Assert.DoesNotContain("user/createUser", log);
            Assert.Contains("SceneManager.GoTo : Lobby", log);
            Assert.Equal(userId, AccountManager.Instance.GetUserID());
        }
    
        [Fact]
        public void AWrongDeviceChangeKeyShowsItsDialogAndLogsNothingIn()
        {
            // 12345 was given to no account; the continue dialog sends it and the server refuses.
            string log = Play.Run(Continue("12345"), null, 2400);
            Assert.Contains("POST /plugin/logicServer/user/deviceChange", log);
            Assert.DoesNotContain("user/login", log);
            Assert.Equal("InvalidDeviceChangeKey", Dialog());
            // No user id is stored, since no login happened.
            Assert.Equal("", AccountManager.Instance.GetUserID());
        }
    }
}
