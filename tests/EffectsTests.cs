/*
 * Plays levels of chapters 2 to 5 in a game process and checks the printed screens for eyes, music
 * bodies, the soul switch, mirrors and chapter effects. Each Play call starts a fresh GameRun from
 * saved progress, so tests share no state. EyeRulesTests instead run the engine inside the test
 * process, in the Engine collection, and rebuild its state in the constructor before each test.
 * Those tests create items directly and check material values after set runs of engine time.
 */
using cytazo.indiegame;
using renbezo.levelmaker;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Level mechanics, second half: eyes, music bodies, the soul switch, mirrors and the chapter
    /// effects, each played in its level.
    /// </summary>
    public class EffectsTests
    {
        /// <summary>
        /// Saves progress at the level, goes through the menu and ContinueBtn, and picks the
        /// chapter and then the level. It waits 4 s before appending the caller's script, so the
        /// first screen in the script shows the level already loaded.
        /// </summary>
        static string Play(int chapter, int level, string script)
        {
            using (var run = new GameRun())
            {
                run.SaveProgress(chapter, level);
                return run.Play(GameRun.ToMenu + "click ContinueBtn\nwait 1.2\nclick Chapter-" + chapter + "\nclick Level-" + level + "\nwait 4\n" + script);
            }
        }

        [Fact]
        public void TheEyeFollowsThePlayerAndTheClosedEyeOpensAtADrumThenClosesAfterItsTime()
        {
            // Four screens. The eye's texture offset moves from x -0.14 to -0.17 as the player
            // moves. The closed eye reads frame 7 and switch 1 at 3.5 s, and is back at 0 and 0
            // three seconds later.
            string[] screens = GameRun.Screens(Play(3, 4, "screen\njoystick 1 0 0.4\nscreen\nwait 3.5\nscreen\nwait 3\nscreen\n"));
            Assert.Contains("Eye_Model at (3.0, 0.0, 3.0) layer ScenceInteract material _eye offset (-0.14, 0.08)", screens[0]);
            Assert.Contains("EyeClosed_Model at (3.0, 0.0, -3.0) layer ScenceInteract material _Frame 0, _Ani_Switch 0", screens[0]);
            Assert.Contains("Eye_Model at (3.0, 0.0, 3.0) layer ScenceInteract material _eye offset (-0.17, 0.08)", screens[1]);
            Assert.Contains("EyeClosed_Model at (3.0, 0.0, -3.0) layer ScenceInteract material _Frame 7, _Ani_Switch 1", screens[2]);
            Assert.Contains("EyeClosed_Model at (3.0, 0.0, -3.0) layer ScenceInteract material _Frame 0, _Ani_Switch 0", screens[3]);
        }

        [Fact]
        public void EachMusicBodyPlaysItsSoundAndAnimationAndOnlyNearOnesOpenTheEye()
        {
            // Each move brings the player to one music body, whose sound name then shows in the
            // audio list. The water body at (0,0,-2) is about 3.2 from the closed eye at (3,0,-3),
            // and the triangle at (0,0,2) is about 5.8 away. Only after the water body is the
            // eye's "_Frame 0," gone.
            string[] screens = GameRun.Screens(Play(3, 4, "joystick -1 0 0.4\nscreen\njoystick 1 0 0.8\nscreen\njoystick -1 0 0.4\njoystick 0 -1 0.4\nscreen\njoystick 0 1 0.8\nscreen\n"));
            Assert.Contains(", Triangle-", screens[0]);
            Assert.Contains("MusicBody_SanJiaoTie_Model at (0.0, 0.0, 2.0) layer ScenceInteract playing Take 001", screens[0]);
            Assert.Contains("_Frame 0, _Ani_Switch 0", screens[0]);
            Assert.Contains(", Water-", screens[1]);
            Assert.Contains("MusicBody_ShuiQin_Model at (0.0, 0.0, -2.0) layer ScenceInteract playing Take 001", screens[1]);
            Assert.DoesNotContain("_Frame 0,", screens[1]);
            Assert.Contains(", Horn-", screens[2]);
            Assert.Contains("MusicBody_YuanHao_Model at (-2.0, 0.0, 0.0) layer ScenceInteract playing Take 001", screens[2]);
            Assert.Contains("Drum-", screens[3]);
            Assert.Contains("MusicBody_Gu_Model at (2.0, 0.0, 0.0) layer ScenceInteract playing Take 001", screens[3]);
        }

        [Fact]
        public void TheSoulGoesToTheListedBodyShowsTheInvisibleEnemyAndComesBack()
        {
            // ABtn sends the soul out: the touch controls go, the camera follows the soul and the
            // hidden enemy gets a drawn material. A second ABtn and 1.2 s bring the camera, the
            // controls and the enemy's hidden state back.
            string[] screens = GameRun.Screens(Play(4, 3, "joystick -1 0 0.4\nscreen\nbutton ABtn 0.1\nwait 2\nscreen\nwait 3\nscreen\nbutton ABtn 0.1\nwait 1.2\nscreen\n"));
            Assert.Contains("touch controls: Joystick, ABtn", screens[0]);
            Assert.Contains("AButton at (0.0, 2.0, 2.0)", screens[0]);
            Assert.Contains("Xiaoguai_jichu at (-6.0, 0.0, -6.0) layer ScenceInteract not drawn", screens[0]);
            Assert.Contains("S04_Soul(Clone) at", screens[1]);
            Assert.DoesNotContain("touch controls", screens[1]);
            // Camera z of -5.1 here against 0.5 on the last screen. Both fit an offset of (-10.1,
            // 11, -1.1) from a target at z -4 and z 1.6, the girl's z.
            Assert.Contains("camera: Main3DCamera(Clone) at (-10.1, 11.0, -5.1)", screens[2]);
            Assert.Contains("\n  Camera_Effect02 at (-10.1, 11.0, -5.1) material _Alpha 0.5\n", screens[2]);
            Assert.Contains("Xiaoguai_jichu at (-6.0, 0.0, -6.0) layer ScenceInteract material _Color RGBA(1.000, 1.000, 1.000, 1.000), _Fresnel_Mul 1\n", screens[2]);
            Assert.Contains("Girl at (0.0, 0.0, 1.6)", screens[2]);
            Assert.Contains("camera: Main3DCamera(Clone) at (-10.1, 11.0, 0.5)", screens[3]);
            Assert.DoesNotContain("Camera_Effect02", screens[3]);
            Assert.Contains("Xiaoguai_jichu at (-6.0, 0.0, -6.0) layer ScenceInteract not drawn", screens[3]);
            Assert.Contains("touch controls: Joystick, ABtn", screens[3]);
        }

        [Fact]
        public void MirrorAndCameraAnimationStandInTheirLevelAndLeaveThePlayerBe()
        {
            // The expected values fit the same camera offset as in chapter 4-3: girl at (3,0,-2)
            // plus (-10.1, 11, -1.1) gives (-7.1, 11, -3.1). The bracket lists each item's
            // components.
            string[] screens = GameRun.Screens(Play(4, 4, "joystick 1 0 0.5\njoystick 0 1 0.75\nscreen\n"));
            Assert.Contains("Mirror at (3.0, 0.0, 3.0) [ScenceInteractItem,AssetPoolingItem,Mirror_Control]", screens[0]);
            Assert.Contains("CameraAnimation at (3.0, 0.0, -2.0) [ScenceInteractItem,AssetPoolingItem,CameraAnimation_Control]", screens[0]);
            Assert.Contains("None at (0.0, -0.5, 0.0) [ScenceInteractItem,AssetPoolingItem,None_Control]", screens[0]);
            Assert.Contains("StartPoint at (0.0, 0.0, 0.0) [ScenceInteractItem,AssetPoolingItem,StartPoint_Control]", screens[0]);
            Assert.Contains("Girl at (3.0, 0.0, -2.0)", screens[0]);
            Assert.Contains("camera: Main3DCamera(Clone) at (-7.1, 11.0, -3.1)", screens[0]);
        }

        [Fact]
        public void ChapterFiveDrawsLinesBetweenTheItems()
        {
            string[] screens = GameRun.Screens(Play(5, 1, "screen\n"));
            // The first digit must be 1 to 9, so a count of zero fails.
            Assert.Matches("lines drawn: [1-9]", screens[0]);
        }

        [Fact]
        public void ChapterTwoShowsTheLensAndTheFootstepsRunTheirFrames()
        {
            string[] screens = GameRun.Screens(Play(2, 1, "joystick 0 0.3 1\nscreen\nwait 1.2\nscreen\n"));
            // In chapter 2 the camera carries Camera_Effect01 as its next line, under a 45/90
            // rotation and ortho size 6.
            Assert.Contains("rot (45.0, 90.0, 0.0) ortho size 6.0\n  Camera_Effect01 at (-8.1, 11.0, -1.1)\n", screens[0]);
            // The footstep effect must be between frames 10 and 15 on the first screen. By 1.2 s
            // later it is no longer listed.
            Assert.Matches(@"S02_FogSpread at \(0\.6, 0\.0, -0\.1\) \[AssetPoolingItem,FootEffect\] material _Frame 1[0-5]\n", screens[0]);
            Assert.DoesNotContain("lines drawn", screens[0]);
            Assert.DoesNotContain("FogSpread", screens[1]);
        }

        [Fact]
        public void ChapterFourLaysAShadowUnderThePlayer()
        {
            string[] screens = GameRun.Screens(Play(4, 2, "joystick 0 1 0.3\nscreen\n"));
            // The deeper indent of ShadowGround makes it a child of the player's clone, at the
            // same position. Chapter 4-2 shows no camera effect.
            Assert.Contains("Girl(Clone) at (1.2, 0.0, -0.0) [FootEffectControl] layer LocalPlayer playing Idel\n      ShadowGround(Clone) at (1.2, 0.0, -0.0)\n", screens[0]);
            Assert.DoesNotContain("Camera_Effect", screens[0]);
        }
    }

    /// <summary>
    /// The rules of the eyes, with the items made as the level data makes them.
    /// </summary>
    [Collection("Engine")]
    public class EyeRulesTests
    {
        /// <summary>
        /// Every test here starts from a reset engine with level 3-4 set and the interact pool
        /// filled. One engine step then runs before the test creates its items.
        /// </summary>
        public EyeRulesTests()
        {
            Engine.Reset();
            RuntimeGlobalValue.CurrentLevelName = "Level-3-4";
            AssetPoolingBase<InteractAssetManager>.Instance.InitPool();
            Engine.Step();
        }

        [Fact]
        public void TheEyeLooksAtTheNearerOfEnemyAndPlayerAndNeverAtAHiddenPlayer()
        {
            // The eye is at the origin and the enemy at (0,0,-3) with its control ended. With the
            // player at (2,0,0), the player is nearer (2 < 3), giving (0,-0.08). The HidePlayer
            // tag leaves only the enemy, giving (-0.18,0). The player at (0,0,1) is nearer again,
            // giving (0.18,0). With layer 10 and the enemy inactive, the eye keeps its last
            // offset.
            var player = AssetPoolingBase<PlayerAssetManager>.Instance.CreateLocalPlayer("Girl");
            var items = MBSingleton<ScenceInteractObjectManager>.Instance;
            var eye = items.CreatItem(InteractItemType.Eye, Vector3.zero).GetComponentInChildren<MeshRenderer>().material;
            var enemy = items.CreatItem(InteractItemType.Enemy, new Vector3(0, 0, -3));
            enemy.GetComponent<SIIControlBase>().End();
            player.transform.position = new Vector3(2, 0, 0);
            Engine.Run(1);
            Assert.Equal(new Vector2(0, -0.08f), eye.GetTextureOffset("_eye"));
            player.tag = "HidePlayer";
            Engine.Run(1);
            Assert.Equal(new Vector2(-0.18f, 0), eye.GetTextureOffset("_eye"));
            player.transform.position = new Vector3(0, 0, 1);
            player.tag = "Untagged";
            Engine.Run(1);
            Assert.Equal(new Vector2(0.18f, 0), eye.GetTextureOffset("_eye"));
            player.layer = 10;
            player.transform.position = new Vector3(2, 0, 0);
            enemy.gameObject.SetActive(false);
            Engine.Run(1);
            Assert.Equal(new Vector2(0.18f, 0), eye.GetTextureOffset("_eye"));
        }

        /// <summary>
        /// "4" gives the eye a time and "never" gives none. Both are open at 3.5 s. The timed eye
        /// is opened again then and is still open 3 s later, past its first 4 s. It closes within
        /// 5.2 s of the second open, while the untimed one stays open.
        /// </summary>
        [Fact]
        public void EachOpenRestartsTheClosedEyesTimerAndNoTimeKeepsItOpen()
        {
            var timed = AssetPoolingBase<InteractAssetManager>.Instance.GetSII("EyeClosed");
            timed.InnerData = new InteractItem { type = InteractItemType.EyeClosed, scale = Vector3.one, simpleData = "4" };
            var untimed = AssetPoolingBase<InteractAssetManager>.Instance.GetSII("EyeClosed");
            untimed.InnerData = new InteractItem { type = InteractItemType.EyeClosed, scale = Vector3.one, simpleData = "never" };
            var timedMat = timed.GetComponentInChildren<MeshRenderer>().material;
            var untimedMat = untimed.GetComponentInChildren<MeshRenderer>().material;
            timed.GetComponent<EyeClosed_Control>().Open();
            untimed.GetComponent<EyeClosed_Control>().Open();
            Engine.Run(3.5f);
            Assert.Equal((7f, 1f), (timedMat.GetFloat("_Frame"), timedMat.GetFloat("_Ani_Switch")));
            timed.GetComponent<EyeClosed_Control>().Open();
            Engine.Run(3);
            Assert.Equal((7f, 1f), (timedMat.GetFloat("_Frame"), timedMat.GetFloat("_Ani_Switch")));
            Engine.Run(2.2f);
            Assert.Equal((0f, 0f), (timedMat.GetFloat("_Frame"), timedMat.GetFloat("_Ani_Switch")));
            Assert.Equal((7f, 1f), (untimedMat.GetFloat("_Frame"), untimedMat.GetFloat("_Ani_Switch")));
        }

        /// <summary>
        /// At 4.5 s the eye is mid-closing, with a frame between 1 and 6. An Open then brings it
        /// back to frame 7 and switch 1 within 3.5 s.
        /// </summary>
        [Fact]
        public void AnOpenWhileTheEyeClosesOpensItAgain()
        {
            var eye = AssetPoolingBase<InteractAssetManager>.Instance.GetSII("EyeClosed");
            eye.InnerData = new InteractItem { type = InteractItemType.EyeClosed, scale = Vector3.one, simpleData = "4" };
            var mat = eye.GetComponentInChildren<MeshRenderer>().material;
            eye.GetComponent<EyeClosed_Control>().Open();
            Engine.Run(4.5f);
            Assert.InRange(mat.GetFloat("_Frame"), 1f, 6f);
            eye.GetComponent<EyeClosed_Control>().Open();
            Engine.Run(3.5f);
            Assert.Equal((7f, 1f), (mat.GetFloat("_Frame"), mat.GetFloat("_Ani_Switch")));
        }
    }
}
