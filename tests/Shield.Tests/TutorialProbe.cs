using Xunit;
namespace Shield.Tests {
  [Collection("engine")] public class TutorialProbe {
    [Fact] public void Probe() {
      var taps = new System.Collections.Generic.List<string>(Play.NewAccount);
      foreach (var t in "WarriorsButton/ExtButton.OnClick,DeckEditButton/UIButton.OnClick".Split(',', System.StringSplitOptions.RemoveEmptyEntries)) taps.Add(t);
      GameServer.Game.TutorialStart = 3;
      try { System.IO.File.WriteAllText("/tmp/tut_probe.log", Play.Run(taps, null, 3000, false)); }
      finally { GameServer.Game.TutorialStart = 0; }
    }
  }
}
