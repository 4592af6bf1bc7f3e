/*
 * Checks the first start from nothing: after a reset the host registers its scenes and runs up to
 * 2000 frames, stopping once Title is requested, and the only scene requests made are SplashScene
 * then Title.
 */
using System.Linq;
using UnityEngine.StandIn;
using Xunit;

namespace Shield.Tests
{
    [Collection("engine")]
    public class StartTests
    {
        [Fact]
        public void SplashSceneFadesInAndLoadsTitle()
        {
            Runner.Reset();
            Host.Program.RegisterScenes();
            Host.Program.Run(new string[0], 2000, 0, () => Runner.SceneRequests.Contains("Title"));
            Assert.Equal(new[] { "SplashScene", "Title" }, Runner.SceneRequests.ToArray());
        }
    }
}
