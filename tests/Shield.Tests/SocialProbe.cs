using System.Linq;
using Xunit;
namespace Shield.Tests
{
    [Collection("engine")]
    public class SocialProbe
    {
        [Fact]
        public void Probe()
        {
            var taps = System.Environment.GetEnvironmentVariable("TAPS");
            if (taps == null) return;
            string log = Play.Run(Play.NewAccount.Concat(taps.Split(' ')), null, int.Parse(System.Environment.GetEnvironmentVariable("FRAMES") ?? "6000"));
            System.IO.File.WriteAllText("/tmp/w_social_probe.log", log);
        }
    }
}
