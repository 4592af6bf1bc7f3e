using System.Linq;
using Xunit;

namespace Shield.Tests
{
    [Collection("engine")]
    public class CardsTests
    {
        static readonly string[] ToInventory = Play.NewAccount.Concat(new[] { "MainLobby.Inventory" }).ToArray();

        [Fact]
        public void InventoryOpensFromTheLobbyWithTheAccountsCharacters()
        {
            string log = Play.Run(ToInventory, l => l.Contains("SaveTutorialFlag() : Inventory") && l.Split("Loading complete").Length > 2);
            Assert.Contains("SceneManager.GoTo : Inventory", log);
            Assert.Equal("Inventory", SceneManager.Instance.GetLastScene());
            var warriors = UnityEngine.Object.FindObjectOfType<Shield.Inventory.WarriorInventory>();
            Assert.Equal(AccountManager.Instance.Account.CharacterInventory.Count, warriors.GetItemCount());
        }
    }
}
