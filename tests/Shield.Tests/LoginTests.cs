using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Shield.Tests
{
    [Collection("engine")]
    public class LoginTests
    {
        /// <summary>
        /// The new-account taps followed by the quickbar's information button.
        /// </summary>
        static readonly string[] ToInformation = Play.NewAccount.Concat(new[] { "Quickbar.OpenInformation" }).ToArray();

        [Fact]
        public void NewAccountReachesTheLobbyWithItsDataFromTheServer()
        {
            string log = Play.Run(Play.NewAccount, l => l.Contains("Loading complete"));
            Assert.Contains("user/createUser", log);
            Assert.Contains("SceneManager.GoTo : BundleScene", log);
            Assert.Contains("common/getBundleList", log);
            Assert.Contains("SceneManager.GoTo : Lobby", log);
            Assert.Contains("LoadAllData()", log);
            global::Account account = AccountManager.Instance.Account;
            Assert.Equal("Tester", account.nickname);
            Assert.True(account.gold.Value > 0);
            // Counts only filled main-deck slots, skipping null cards and cards with no template
            // id.
            Assert.Equal(4, account.party.GetMainDeck().Count(c => c != null && !string.IsNullOrEmpty(c.templateId)));
        }

        [Fact]
        public void KnownAccountLogsInOnRelaunchWithoutCreatingAnother()
        {
            Play.Run(Play.NewAccount, l => l.Contains("Loading complete"));
            string userId = AccountManager.Instance.GetUserID();
            // The relaunch answers the confirm dialog with No and then taps the title; reusing the
            // saved account must send a login, not a new createUser.
            string log = Play.Run(new[] { "DialogConfirm.No", "Title.OnTouchToPlay" }, l => l.Contains("Loading complete"), relaunch: true);
            Assert.DoesNotContain("user/createUser", log);
            Assert.Contains("user/login", log);
            Assert.Contains("SceneManager.GoTo : Lobby", log);
            Assert.Equal(userId, AccountManager.Instance.GetUserID());
        }

        [Fact]
        public void MaintenanceShowsItsNoticeAndNoLoginIsSent()
        {
            // The flag is set before the run so the server reports maintenance from the first
            // request.
            GameServer.Game.Maintenance = true;
            try
            {
                // With no taps the title flow runs on its own for 600 frames and stops at the
                // notice.
                string log = Play.Run(new string[0], frames: 600);
                Assert.Contains("context : Maintenance", log);
                Assert.NotNull(Object.FindObjectOfType<DialogBase>());
                Assert.DoesNotContain("user/login", log);
            }
            finally
            {
                GameServer.Game.Maintenance = false;
            }
        }

        [Fact]
        public void LobbyShowsTheLoginBonusPopup()
        {
            Play.Run(Play.NewAccount, l => l.Contains("Loading complete"));
            AttendancePopup popup = Object.FindObjectOfType<AttendancePopup>();
            Assert.NotNull(popup);
            // The popup opened in the lobby holds the bonus with id "daily".
            Assert.Equal("daily", popup.loginBonusData.loginBonusId);
        }

        [Fact]
        public void LoginBonusesSeenTodayOnADeviceInAnotherLanguageShowNoPopupOnTheNextLaunch()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // Runs both launches under ko-KR, as on a device set to another language.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("ko-KR");
            try
            {
                // Closes the two attendance popups the new account is shown, so both bonuses count
                // as seen today.
                Play.Run(Play.NewAccount.Concat(new[] { "AttendancePopup.CloseAttendance", "AttendancePopup.CloseAttendance" }), null, 2400);
                string log = Play.Run(new[] { "DialogConfirm.No", "Title.OnTouchToPlay" }, null, 1500, relaunch: true);
                Assert.Contains("SceneManager.GoTo : Lobby", log);
                Assert.DoesNotContain("Exception", log);
                // On the relaunch the bonuses must not be fetched again, no popup may open, and
                // nothing may throw.
                Assert.DoesNotContain("getUserLoginBonus", log);
                Assert.Null(Object.FindObjectOfType<AttendancePopup>());
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void OnATestServerTheDeveloperSendsTheNextRequestsToAnotherServer()
        {
            // The settings name a test server; a second server stand-in listens on another port.
            Play.StartServer();
            // main keeps the original settings text so the finally can write it back.
            string settings = Path.Combine(UnityEngine.StandIn.Runner.ResourcesPath, "settings.json"), main = File.ReadAllText(settings);
            int port = Play.FreePort();
            // A second listener on a free port stands in for the other server; its listener is
            // closed in the finally.
            var other = Play.Serve(port, settings, out var listener);
            // Swapping "MAIN" for "TESTINTERNAL" makes the settings name a test server.
            File.WriteAllText(settings, main.Replace("\"MAIN\"", "\"TESTINTERNAL\""));
            try
            {
                // The URL input is opened, pointed at the second server and applied before the new
                // account is created.
                Play.Run(new[] { "CreateInputArea.InputAreaCreate", "UILabel@ServerUrlInputText.set_text:http://127.0.0.1:" + port, "ServerUrlInput.ApplyServerUrl" }.Concat(Play.NewAccount), l => l.Contains("Loading complete"));
                var session = new Dictionary<string, string> { { "sessionKey", CServer.Instance.SessionKey } };
                // The session key from this run is valid on the second server but not on the main
                // one, so the later requests went only to the new URL.
                Assert.StartsWith("{\"status\":\"ok\"", other.Handle("/plugin/logicServer/inventory/getCharacterList", session, null, null));
                Assert.DoesNotContain("\"ok\"", Play.Server.Handle("/plugin/logicServer/inventory/getCharacterList", session, null, null));
            }
            finally
            {
                File.WriteAllText(settings, main);
                listener.Close();
            }
        }

        [Fact]
        public void TheBackKeyClosesTheOpenedScreenAndInTheLobbyAsksToQuit()
        {
            bool inLobby = false;
            // The predicate always returns false, so the run lasts all 2400 frames; it is used
            // only to sample the scene.
            string log = Play.Run(Play.NewAccount.Concat(new[] { "MainLobby.Shop", "key:Escape", "key:Escape" }), l =>
            {
                // Before the second press: the shop closed, the lobby's menu back, nothing asked.
                if (l.Split("[Tap] key:Escape").Length == 2)
                    inLobby = Object.FindObjectOfType<ShopScene>() == null && SceneManager.Instance.MainMenu.activeSelf && Object.FindObjectOfType<DialogConfirm>() == null;
                return false;
            }, 2400);
            Assert.True(inLobby);
            // The second press asks with a confirm dialog and does not start quitting.
            Assert.NotNull(Object.FindObjectOfType<DialogConfirm>());
            Assert.False(UnityEngine.StandIn.Runner.Quitting);
        }

        [Fact]
        public void InformationListsTheServersNoticesAndTheRowOfAFriendRequest()
        {
            GameServer.Game.FriendRequest = true;
            try
            {
                // Waits until a "Loading complete" comes after the move to Information, so the
                // information screen has loaded rather than the lobby.
                string log = Play.Run(ToInformation, l => l.Contains("GoTo : Information") && l.LastIndexOf("Loading complete") > l.IndexOf("GoTo : Information"));
                Assert.Contains("common/getInformation", log);
                var scene = Object.FindObjectOfType<InformationScene>();
                // The notices have rows of their own; the friend request shows on its fixed row.
                Assert.NotEmpty((System.Collections.Generic.List<GameObject>)typeof(InformationScene).GetField("informationList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(scene));
                // Both lists are private fields, read by reflection.
                var row = (GameObject)typeof(InformationScene).GetField("requestedFriend", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(scene);
                Assert.True(row.activeSelf);
            }
            finally
            {
                // The friend request flag is cleared even when an assertion fails.
                GameServer.Game.FriendRequest = false;
            }
        }
    }
}
