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
        public static string FirstScene = "SplashScene";

        public static void RegisterScenes()
        {
            Runner.RegisterScene("SplashScene", typeof(SplashScene));
            Runner.RegisterScene("Title", typeof(Title));
            Runner.RegisterScene("BundleScene", typeof(BundleScene));
            Runner.RegisterScene("LoadTitle", typeof(LoadTitle));
            Runner.RegisterScene("Loading", typeof(Loading));
            Runner.RegisterScene("Lobby", typeof(MainLobby));
            Runner.RegisterScene("Information", typeof(InformationScene));

            // cards and inventory
            Runner.RegisterScene("Inventory", typeof(InventoryScene));
            Runner.RegisterScene("Sell", typeof(SellScene));
            Runner.RegisterScene("DeckEdit", typeof(DeckEditScene));
            Runner.RegisterScene("Enhancement", typeof(Enhancement));
            Runner.RegisterScene("LimitBreak", typeof(LimitBreakScene));
            Runner.RegisterScene("Transmission", typeof(TransmissionScene));
            Runner.RegisterScene("CharacterDetail", typeof(CharacterDetailScene));
            Runner.RegisterScene("Accessory", typeof(AccessoryScene));

            // story, mission select and raid
            Runner.RegisterScene("SelectMission", typeof(SelectMission));
            Runner.RegisterScene("Storymode", typeof(Shield.Story.StoryCall));
            Runner.RegisterScene("Raidboss", typeof(RaidbossScene));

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
            Runner.RegisterScene("Gacha", typeof(GachaScene));
            Runner.RegisterScene("Shop", typeof(ShopScene));
            Runner.RegisterScene("GiftBox", typeof(GiftBoxScene));
            Runner.RegisterScene("Panel", typeof(AchievementScene));
            Runner.RegisterScene("FriendList", typeof(FriendListScene));
            Runner.RegisterScene("CheatScene", typeof(CheatScene));

            // tutorial (its opening story plays in Storymode, above)
            Runner.RegisterScene("TutorialGameview");
            Runner.RegisterScene("TutorialLobby", typeof(TutorialMainLobby));
            Runner.RegisterScene("TutorialGacha", typeof(TutorialGachaScene));
            Runner.RegisterScene("TutorialDeckEdit", typeof(TutorialDeckEditScene));
            Runner.RegisterScene("TutorialEnhancement", typeof(TutorialEnhancement));
            Runner.RegisterScene("TutorialLimitBreak", typeof(TutorialLimitBreakScene));
            Runner.RegisterScene("TutorialPanel", typeof(TutorialAchievementScene));

            // developer scenes
            Runner.RegisterScene("WindowStartScene", typeof(WindowStartScene));
            Runner.RegisterScene("TestStoryMode", typeof(Shield.Story.TestStoryMode));
            Runner.RegisterScene("StoryLinkTest", typeof(StoryLinkTest));
            Runner.RegisterScene("GameManagerTest", typeof(UnityEngine.Camera), typeof(UICamera), typeof(UIPanel), typeof(Shield.Test.GameManagerTest));
            Runner.RegisterScene("Test_Controller", typeof(SpineEventTester), typeof(Shield.Test.Test_Controller));
            // TestBreakSkill is no scene: GameManagerTest opens it (skill_02 with the cut-in on).
            Runner.RegisterScene("EnhancementEffectTestScene", typeof(EnhancementEffectTestScene));
            Runner.RegisterScene("Test_Create_Touki", typeof(Test_Create_Touki));
            Runner.RegisterScene("Test_fightspirit_make", typeof(Test_fightspirit_make));
            foreach (Type script in new[] { typeof(randomtest), typeof(testmove), typeof(NewBehaviourScript), typeof(TestNormalize), typeof(TestJsonReader), typeof(VictoryTest) })
                Runner.RegisterScene(script.Name, script);
            // Slicekensiro reads its drags through the main camera.
            Runner.RegisterScene("Slicekensiro", typeof(UnityEngine.Camera), typeof(Slicekensiro));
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
                else if (args[i] == "--scene") FirstScene = args[++i];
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
