using System.Linq;
using Xunit;
using Xunit.Abstractions;

namespace Shield.Tests
{
    [Collection("engine")]
    public class SocialTests
    {
        static string[] Taps(params string[] more) => Play.NewAccount.Concat(more).ToArray();

        [Fact]
        public void Probe()
        {
            string log = Play.Run(Taps(System.Environment.GetEnvironmentVariable("TAPS").Split(' ')), null, int.Parse(System.Environment.GetEnvironmentVariable("FRAMES") ?? "6000"));
            System.IO.File.WriteAllText("/tmp/w_social_probe.log", log + "\nTABLE " + TableManager.Instance.GetTable<CharacterData>().Count + " " + string.Join(",", TableManager.Instance.GetTable<CharacterData>().Keys.Take(5)) + " DECK " + string.Join(",", AccountManager.Instance.Account.party.GetMainDeck().Select(c => c == null ? "null" : c.templateId)));
        }
    }
}
