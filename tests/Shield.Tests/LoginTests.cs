using System.Linq;
using UnityEngine.StandIn;
using Xunit;

namespace Shield.Tests
{
    [Collection("engine")]
    public class LoginTests
    {
        [Fact]
        public void NewAccountReachesTheLobbyWithItsDataFromTheServer()
        {
            string log = Play.Run(Play.NewAccount, l => l.Contains("GoTo : Lobby"));
            Assert.Contains("nickname: Tester", log);
            Assert.Contains("SceneManager.GoTo : BundleScene", log);
            Assert.Contains("SceneManager.GoTo : Lobby", log);
            Assert.Equal("Tester", AccountManager.Instance.Account.nickname);
        }
    }
}
