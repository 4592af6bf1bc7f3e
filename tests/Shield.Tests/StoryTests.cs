using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Shield.Tests
{
    [Collection("engine")]
    public class StoryTests
    {
        [Fact]
        public void Scratch()
        {
            string[] taps = Environment.GetEnvironmentVariable("TAPS").Split(' ');
            string log = Play.Run(Play.NewAccount.Concat(taps), null, int.Parse(Environment.GetEnvironmentVariable("FRAMES") ?? "4000"));
            File.WriteAllText("/tmp/story_scratch/log.txt", log);
        }
    }
}
