// The start: registers a loader for each scene the game loads, loads SplashScene and runs
// frames, sending each TAP argument (Type.Method[:arg]) once the scene has settled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine.StandIn;

namespace Host
{
    public static class Program
    {
        public const string FirstScene = "SplashScene";

        public static void RegisterScenes()
        {
            Runner.RegisterScene("SplashScene", typeof(SplashScene));
            Runner.RegisterScene("Title", typeof(Title));
            Runner.RegisterScene("BundleScene", typeof(BundleScene));
            Runner.RegisterScene("LoadTitle", typeof(LoadTitle));
            Runner.RegisterScene("Loading", typeof(Loading));
            Runner.RegisterScene("Lobby", typeof(MainLobby));

            // cards and inventory

            // story, mission select and raid

            // battle
            Runner.RegisterScene("Gameview");
            // Spine files are not here, so no clip has timeline events; the battle waits for the
            // hit ("draw_damage") of the attack clip and of the skill clips, added once here.
            foreach (string clip in Enum.GetNames(typeof(Base_Character.SkillAnimation)).Append("move_03"))
            {
                Spine.Animation a = Spine.SkeletonData.Default.FindAnimation(clip);
                if (a.Events.Count == 0) a.Events.Add(new Spine.Event(new Spine.EventData("draw_damage"), 0.5f));
            }

            // gacha, shop, gift box, achievements, friends, settings, cheat scene

            // tutorial

            // developer scenes
        }

        public static int Main(string[] args)
        {
            int frames = 3000, settle = 300;
            List<string> taps = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--frames") frames = int.Parse(args[++i]);
                else if (args[i] == "--settle") settle = int.Parse(args[++i]);
                else if (args[i] == "--resources") Runner.ResourcesPath = args[++i];
                else taps.Add(args[i]);
            }
            RegisterScenes();
            Run(taps, frames, settle);
            Console.WriteLine("[Host] ran " + frameCount + " frames; last scene built: " + Runner.LoadedScene);
            return 0;
        }

        static int frameCount;

        /// <summary>Starts the first scene and runs frames; each tap is sent after `settle` frames.</summary>
        public static int Run(IList<string> taps, int frames, int settle, Func<bool> until = null)
        {
            frameCount = 0;
            Runner.Start(FirstScene);
            foreach (string tap in taps)
            {
                if (!Step(settle, frames, until))
                    return frameCount;
                Runner.Tap(tap);
            }
            Step(frames, frames, until);
            return frameCount;
        }

        static bool Step(int count, int limit, Func<bool> until)
        {
            for (int i = 0; i < count; i++)
            {
                if (frameCount >= limit || (until != null && until()))
                    return false;
                frameCount++;
                if (!Runner.Frame())
                    return false;
                // Lets real time pass for the network while game time advances a fixed step.
                Thread.Sleep(1);
            }
            return true;
        }
    }
}
