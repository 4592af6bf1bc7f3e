/*
 * Each developer scene is started by pointing Host.Program.FirstScene at it, then driven through
 * Play with scripted taps, key presses and drags. The tests then check the captured log and the
 * live scene objects through Runner and UnityEngine lookups. Run always puts the first scene back
 * to "SplashScene", so the next test in the "engine" collection starts from the normal entry. Many
 * tests keep stepping Runner after Run returns, so they rely on the scene staying loaded between
 * calls.
 */
using System;
using System.Linq;
using Shield.Story;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Shield.Tests
{
    /// <summary>The developer scenes, each started as the host's `--scene NAME` does.</summary>
    [Collection("engine")]
    public class DevTests
    {
        /// <summary>
        /// Types mission id 1010101 into a label, then presses the story play button; the first
        /// test expects that same id in the log.
        /// </summary>
        static readonly string[] StoryOP = { "UILabel.set_text:1010101", "WindowStartScene.OPStoryPlay" };

        /// <summary>
        /// Callers pass a predicate over the log text to stop early; otherwise the run lasts the
        /// given number of frames, 1500 by default.
        /// </summary>
        static string Run(string scene, string[] taps, Func<string, bool> until = null, int frames = 1500)
        {
            // FirstScene is static and shared, so the finally restores it even when Play.Run
            // throws; otherwise later tests would start in this dev scene.
            Host.Program.FirstScene = scene;
            try { return Play.Run(taps, until, frames); }
            finally { Host.Program.FirstScene = "SplashScene"; }
        }

        /// <summary>
        /// Stops once the log records this tap, so assertions see the state on the tap's own frame;
        /// effects that appear later need an extra Runner.Run(1).
        /// </summary>
        static string AfterTap(string scene, string tap) => Run(scene, new[] { tap }, l => l.Contains("[Tap] " + tap));

        [Fact]
        public void WindowStartSceneOpensTheStoryPreviewWhichTypesOutTheScript()
        {
            string log = Run("WindowStartScene", StoryOP);
            Assert.Contains("[Log] 1010101", log);
            Assert.Equal("TestStoryMode", Runner.LoadedScene);
            Assert.Equal(StoryModeState.OP, UnityEngine.Object.FindObjectOfType<TestStoryMode>().storymodeState);
            // The context label already holds the whole line after the run, so the typing has
            // finished within the default 1500 frames.
            Assert.Equal("Thugs block the way ahead.", UnityEngine.Object.FindObjectOfType<BackgroundController>().context.text);
            Assert.DoesNotContain("[Error]", log);
        }

        [Fact]
        public void AnUnknownMissionIdOpensTheStoryPreviewWithNothingToPlay()
        {
            // Id 1019999 still loads the preview scene and keeps the id, but it leaves the context
            // text empty and nothing in the log may be an exception.
            string log = Run("WindowStartScene", new[] { "UILabel.set_text:1019999", "WindowStartScene.OPStoryPlay" });
            Assert.Equal("TestStoryMode", Runner.LoadedScene);
            Assert.Equal("1019999", UnityEngine.Object.FindObjectOfType<TestStoryMode>().EpisodeID);
            Assert.True(string.IsNullOrEmpty(UnityEngine.Object.FindObjectOfType<BackgroundController>().context.text));
            Assert.DoesNotContain("Exception", log);
        }

        /// <summary>
        /// Returns the child names in sibling order, joined with commas; a grid with no children
        /// gives the empty string.
        /// </summary>
        static string Names(string grid)
        {
            Transform t = GameObject.Find(grid).transform;
            var names = new string[t.childCount];
            for (int i = 0; i < names.Length; i++) names[i] = t.GetChild(i).name;
            return string.Join(",", names);
        }

        [Fact]
        public void GameManagerTestListsTheTableCharactersThatHaveSkillDistances()
        {
            // Both toggles are tapped before the grids are read, so one run checks the lists, the
            // cut-in label and the doubled time scale.
            Run("GameManagerTest", new[] { "GameManagerTest.ToggleShowCutin", "GameManagerTest.DoubleTimeScale" });
            Assert.Equal("guest,bato,yuri,rao,toki,rei,ken", Names("playerGrid"));
            Assert.Equal("enemy_biker,enemy_thug", Names("enemyGrid"));
            Assert.Equal("CutIn\n(On)", GameObject.Find("skillCutinButton").GetComponentInChildren<UILabel>().text);
            Assert.Equal(2f, Time.timeScale);
        }

        [Fact]
        public void GameManagerTestSearchKeepsNamesStartingWithTheWord()
        {
            // The uppercase "R" still keeps rao and rei, so the match ignores case; no enemy name
            // starts with it, which leaves the enemy grid empty.
            Run("GameManagerTest", new[] { "GameManagerTest.SearchObjects:R" });
            Assert.Equal("rao,rei", Names("playerGrid"));
            Assert.Equal("", Names("enemyGrid"));
        }

        [Fact]
        public void GameManagerTestSpawnsTheTappedCharacterInPlaceOfTheLastOne()
        {
            string log = Run("GameManagerTest", new[] { "GameManagerTest.CreateCharacter:ken/templateId", "GameManagerTest.CreateCharacter:ken/templateId",
                "GameManagerTest.CreateCharacter:rei/templateId", "GameManagerTest.CreateEnemy:enemy_thug/templateId" }, frames: 1300);
            // Splitting into two pieces means the message appeared exactly once: only the repeated
            // ken tap logs it, while rei then replaces him.
            Assert.Equal(2, log.Split("[Log] It already exist").Length);
            Transform players = GameObject.Find("Player_1").transform, enemies = GameObject.Find("Enemy_1").transform;
            // Only one player remains under Player_1, and the controller's PlayerCharacter must be
            // that very object.
            Assert.Equal(1, players.childCount);
            GameObject player = UnityEngine.Object.FindObjectOfType<Shield.Test.GameManagerTest>().PlayerCharacter;
            Assert.Same(players.GetChild(0).gameObject, player);
            Assert.Equal(100002, player.GetComponent<Player_Character>().templateId);
            Assert.NotNull(player.GetComponent<Shield.Test.Test_Controller>());
            // The spawned player carries the test controller in place of the game's
            // AnimationController.
            Assert.Null(player.GetComponent<Shield.InGame.Character.AnimationController>());
            Enemy_Character enemy = enemies.GetChild(0).GetComponent<Enemy_Character>();
            Assert.Equal(500001, enemy.templateId);
            Assert.Equal(10, enemy.maxBreakValue);
        }

        [Fact]
        public void StoryLinkTestUnlocksAndClearsThePartOneEpisodesAndListsBothChapters()
        {
            // Three frames are enough for StoryLinkTest to log everything; removing "\r" lets the
            // block compare the same way under either line ending.
            string log = Run("StoryLinkTest", new string[0], frames: 3);
            // The order is exact: each episode is cleared as Normal, the next then goes from None
            // and Locked to Unlocked, and each chapter is followed by its episode titles at error
            // level.
            Assert.Contains("[Log] 1010101 clearState: Normal\n[Log] 1010102 clearState: None\n[Log] 1010102 state: Locked\n[Log] 1010102 state: Unlocked\n"
                + "[Log] 1010102 clearState: Normal\n[Log] 1010103 clearState: None\n[Log] 1010103 state: Locked\n[Log] 1010103 state: Unlocked\n"
                + "[Warning] Unlocked Chapter: Chapter 1\n[Error] The Wasteland Road\n[Error] Dust and Steel\n[Error] The Broken Bridge\n"
                + "[Warning] Unlocked Chapter: Chapter 2\n[Error] Beyond the River\n", log.Replace("\r", ""));
        }

        /// <summary>The cut-in on: ken against a thug, ken's break skill (its button and his spawn root as the two arguments).</summary>
        static readonly string[] BreakSkill = { "GameManagerTest.ToggleShowCutin", "GameManagerTest.CreateCharacter:ken/templateId",
            "GameManagerTest.CreateEnemy:enemy_thug/templateId", "GameManagerTest.SetAnimationCharacter:playerSkills/skill_02,Player_1" };

        [Fact]
        public void TestBreakSkillCutInCountsDownAndHandsTheBreakSkillToTheTestController()
        {
            // The run stops on the frame the destroy tap is logged, so the cut-in object still
            // exists for the next assertion.
            Run("GameManagerTest", BreakSkill.Concat(new[] { "TestBreakSkill.TweenReverse", "TestBreakSkill.DestorySkillEffect" }).ToArray(),
                l => l.Contains("[Tap] TestBreakSkill.DestorySkillEffect"), 2500);
            Assert.True(GameObject.Find("BreakSkill(Clone)/selectCharacterEffect").activeSelf);
            // One more frame removes the BreakSkill clone, and the break skill has by then been
            // handed to ken's controller.
            Runner.Run(1);
            Assert.Null(GameObject.Find("BreakSkill(Clone)"));
            var ken = UnityEngine.Object.FindObjectOfType<Shield.Test.Test_Controller>();
            Assert.Equal(Shield.InGame.Character.Character_Controller.UseAttackType.BreakSkill, ken.useAttackTypes);
            Assert.Equal("skill_02", ken.skillAnimation);
            var spine = ken.GetComponent<SpineEventTester>();
            // As the callers use it, Runner.Run returns the frames spent, so a count below 600
            // means the spine tester reached BreakSkill in time.
            Assert.True(Runner.Run(600, () => spine.currentState == Shield.InGame.Character.AnimationController.AnimationState.BreakSkill) < 600);
        }

        [Fact]
        public void BreakSkillCutInTakesNoChoiceBeforeItsEntryEndsThenHighlightsTheFriendWithGameTimePaused()
        {
            // Stops right after the skill button tap; the extra frame lets the cut-in object
            // appear before it is looked up.
            Run("GameManagerTest", BreakSkill, l => l.Contains("[Tap] GameManagerTest.SetAnimationCharacter"), 2500);
            Runner.Run(1);
            var cutIn = UnityEngine.Object.FindObjectOfType<Shield.Test.TestBreakSkill>();
            // A choice made before ButtonActiveTrue is ignored and the state stays Leader.
            Runner.Tap("TestBreakSkill.SelectBreakSkill");
            Assert.Equal(Shield.Test.TestBreakSkill.BreakSkillState.Leader, cutIn.breakSkillState);
            Runner.Tap("TestBreakSkill.ButtonActiveTrue");
            Runner.Tap("TestBreakSkill.SelectBreakSkill");
            Assert.Equal(Shield.Test.TestBreakSkill.BreakSkillState.Friend, cutIn.breakSkillState);
            // Selecting the friend pauses game time, yet the highlight must still come on within
            // 400 frames.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Runner.Run(400, () => cutIn.selectCharacterEffect.activeSelf) < 400);
            // The collider is off at this point, so the cut-in takes no further taps.
            Assert.False(cutIn.GetComponent<BoxCollider>().enabled);
            Runner.Tap("TestBreakSkill.TweenReverse");
            // TweenReverse puts the time scale back to 1.
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void TestControllerEndsItsActionByRemovingItself()
        {
            // The controller still exists on the frame its end tap is logged; it is gone two
            // frames later and leaves the spine tester idle.
            AfterTap("Test_Controller", "Test_Controller.MoveBackwardEnd");
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<Shield.Test.Test_Controller>());
            Runner.Run(2);
            Assert.Null(UnityEngine.Object.FindObjectOfType<Shield.Test.Test_Controller>());
            Assert.Equal(Shield.InGame.Character.AnimationController.AnimationState.Idle, UnityEngine.Object.FindObjectOfType<SpineEventTester>().currentState);
        }

        [Fact]
        public void EnhancementEffectTestSceneStartsItsAnimator()
        {
            // The tap alone is enough to enable the animator by the frame it is logged.
            AfterTap("EnhancementEffectTestScene", "EnhancementEffectTestScene.Excuete");
            Assert.True(UnityEngine.Object.FindObjectOfType<EnhancementEffectTestScene>().animator.enabled);
        }

        [Fact]
        public void CreateToukiSendsOneBigOrbAndFifteenSmallOnesPerOtherTarget()
        {
            AfterTap("Test_Create_Touki", "key:Space");
            // The orbs appear one frame after the Space press.
            Runner.Run(1);
            int orbs = 0, touki = 0;
            // GameObject.Find returns one object per call, so each orb found is renamed to let the
            // next call reach another one.
            for (GameObject orb; (orb = GameObject.Find("circle_prefab(Clone)")) != null; orbs++)
            {
                touki += orb.GetComponent<Shield.InGame.Effect.fightspirit_move>().touki_value;
                orb.name = "counted";
            }
            // One big orb plus 15 small ones for each of the two other targets gives 31.
            Assert.Equal(1 + 2 * 15, orbs);
            // The big orb carries 85 and each of the 30 small ones carries 1, giving 115.
            Assert.Equal(85 + 2 * 15 * 1, touki);
        }

        [Fact]
        public void TheDeveloperKeysMoveTestmoveAndSpawnTheVictoryEffect()
        {
            // A held arrow key moves testmove 0.4 a frame: ten frames after the tap.
            Run("testmove", new[] { "key:RightArrow" }, null, 310);
            // Compared to three decimal places, since ten steps of 0.4 build up float error.
            Assert.Equal(4f, UnityEngine.Object.FindObjectOfType<testmove>().transform.position.x, 3);
            AfterTap("VictoryTest", "key:Space");
            // The effect is not there on the tap's frame and appears one frame later.
            Assert.Null(GameObject.Find("Victory(Clone)"));
            Runner.Run(1);
            Assert.NotNull(GameObject.Find("Victory(Clone)"));
        }

        [Fact]
        public void ADragAcrossSlicekensirosSquareCutsOffTheCornerItCrosses()
        {
            // The 100 x 100 square from (0,0); the drag's line x + y = 80 crosses its left and bottom edges.
            Run("Slicekensiro", new[] { "drag:-10,90,90,-10" }, null, 310);
            Vector2[] points = GameObject.Find("mesh_line").GetComponent<PolygonCollider2D>().points;
            // Points are rounded before comparing; the corner at (0,0) is replaced by the two cut
            // points, and the rest of the outline keeps its order.
            Assert.Equal("0,80 80,0 100,0 100,100 0,100", string.Join(" ", points.Select(p => (int)Math.Round(p.x) + "," + (int)Math.Round(p.y))));
        }

        [Fact]
        public void FightspiritMakeBuildsItsTemplateAndOneBoomPerCall()
        {
            AfterTap("Test_fightspirit_make", "Test_fightspirit_make.start");
            // The template root sits at (100,100,0), and the single call leaves one boom effect.
            Assert.Equal(new Vector3(100, 100, 0), GameObject.Find("fight_spirits").transform.position);
            Assert.NotNull(GameObject.Find("boomEffect(Clone)"));
        }

        [Fact]
        public void SmallScriptsRunAsScenesAndLogEachFrame()
        {
            // randomtest warns when its roll passes its max (0 in a fresh scene); NewBehaviourScript logs its roll, and
            // TestNormalize both normalizations of its two objects' difference, once a frame.
            Assert.Contains("[Warning] 1001", Run("randomtest", new string[0], frames: 3));
            string log = Run("NewBehaviourScript", new string[0], frames: 20);
            // Multiline anchors count whole lines of "[Log]" followed by digits only: one per
            // frame, so 20.
            Assert.Equal(20, System.Text.RegularExpressions.Regex.Matches(log, @"^\[Log\] \d+$", System.Text.RegularExpressions.RegexOptions.Multiline).Count);
            log = Run("TestNormalize", new string[0], frames: 3);
            // Each match needs the vector2 line right after the vector3 one, giving one pair for
            // each of the three frames.
            Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(log, "test_vector3 : .*\n\\[Log\\] test_vector2 : ").Count);
        }
    }
}
