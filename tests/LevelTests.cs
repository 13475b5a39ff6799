/*
 * Plays scripted sessions of the whole game through GameRun, where each script line is a command
 * such as click, wait, joystick or screen, then checks the returned log and the screen dumps for
 * windows, texts, audio, object positions and analytics lines. Each test owns one GameRun in a
 * using block, and calls SaveProgress before Play when the level it enters must already be
 * unlocked on the map. GameRun.Screens splits the output at each screen command, so screens[i] is
 * the i-th dump in script order. PlayerUITests instead builds the HUD and players in the test
 * process, in the Engine collection.
 */
using cytazo.indiegame;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Playing a level: entering it, the player and camera, the pause menu and options, the level
    /// end, the demo end, the end credits and the activation code.
    /// </summary>
    public class LevelTests
    {
        /// <summary>
        /// Script prefix that reaches the start menu and presses the new-game button; callers
        /// append commands, each ending in a newline.
        /// </summary>
        const string NewGame = GameRun.ToMenu + "click NewGameBtn\n";

        /// <summary>
        /// Opens the map with the continue button, waits 1.2 seconds for it, then clicks the
        /// chapter and the level, so FromMap(3, 6) ends with a click on Chapter-3 and then one on
        /// Level-6. Callers save progress first so that level is unlocked.
        /// </summary>
        static string FromMap(int chapter, int level)
        {
            return GameRun.ToMenu + "click ContinueBtn\nwait 1.2\nclick Chapter-" + chapter + "\nclick Level-" + level + "\n";
        }

        [Fact]
        public void EnteringALevelShowsLoadingThenCardHudPlayerItemsAndMusic()
        {
            using (var run = new GameRun())
            {
                // Dumps at 1.3, 3.3 and 10.3 seconds after new game: still loading, then the title
                // card over the HUD, then the card closed.
                string output = run.Play(NewGame + "wait 1.3\nscreen\nwait 2\nscreen\nwait 7\nscreen\n");
                string[] screens = GameRun.Screens(output);
                Assert.Contains("UI_Loading\n    \"加载中...\"", screens[0]);
                Assert.Contains("UI_Chapter_Black\n    \"章节 1\"\n    \"初生\"", screens[1]);
                Assert.Contains("UI_Main\n    buttons: MenuBtn", screens[1]);
                Assert.Contains("touch controls: Joystick", screens[1]);
                Assert.Contains("audio: closer_chapter1", screens[1]);
                // With the girl at the origin the camera sits about 10 units back and 11 up,
                // pitched 45 degrees and turned 90, so it looks along +x, the axis the end point
                // lies on.
                Assert.Contains("camera: Main3DCamera(Clone) at (-10.1, 11.0, -1.1) rot (45.0, 90.0, 0.0) ortho size 6.0", screens[1]);
                Assert.Contains("Girl at (0.0, 0.0, 0.0) [DontDestroy,AnimationController,PawnSimple,ScenceInteractReceiver,PathFinding,PlayerBehaviour]", screens[1]);
                Assert.Contains("StartPoint at (0.0, 0.0, 0.0)", screens[1]);
                Assert.Contains("EndPoint at (6.0, 0.0, 0.0)", screens[1]);
                Assert.Contains("_MainLight at (0.0, 0.0, 0.0) light, shadow strength 0.001", screens[1]);
                // The analytics start line goes to the log rather than to a screen, so it is
                // searched for in the whole output.
                Assert.Contains("[Umeng] GA.StartLevel Level-1-1", output);
                // The title card closes itself after its six and a half seconds.
                Assert.DoesNotContain("UI_Chapter", screens[2]);
            }
        }

        [Fact]
        public void TheJoystickRunsAndWalksThePlayerAndTheCameraFollows()
        {
            using (var run = new GameRun())
            {
                // joystick takes x, y and seconds. A full push up for 0.5 s runs the girl 2 units
                // along +x, 4 units a second, and the camera's x moves by the same 2; a 0.3 push
                // for 1 s walks her 2 more units; a full push left moves her along +z.
                string output = run.Play(NewGame + "wait 4\njoystick 0 1 0.5\nscreen\njoystick 0 0.3 1\nwait 1\nscreen\njoystick -1 0 0.5\nscreen\n");
                string[] screens = GameRun.Screens(output);
                Assert.Contains("Girl at (2.0, 0.0, -0.0)", screens[0]);
                Assert.Contains("camera: Main3DCamera(Clone) at (-8.1, 11.0, -1.1)", screens[0]);
                Assert.Contains("CrossAnimation:Run", output);
                Assert.Contains("Girl at (4.0, 0.0, -0.0)", screens[1]);
                Assert.Contains("CrossAnimation:Go", output);
                Assert.Contains("Girl at (4.0, 0.0, 2.0)", screens[2]);
            }
        }

        [Fact]
        public void PauseMenuResumesRestartsQuitsAndItsOptionsLast()
        {
            using (var run = new GameRun())
            {
                // Pause and resume, then options with the music toggled, back and restart, then
                // pause and quit; the five dumps come in that order.
                string output = run.Play(NewGame + "wait 4\nclick MenuBtn\nwait 1\nscreen\nclick ResumeBtn\nwait 1.2\nscreen\n"
                    + "click MenuBtn\nclick OptionBtn\nwait 1.2\nclick MusicBtn\nscreen\nclick BackBtn\nwait 1.2\nclick RestartBtn\nwait 4\nscreen\n"
                    + "click MenuBtn\nclick QuitBtn\nwait 1.5\nscreen\n");
                string[] screens = GameRun.Screens(output);
                Assert.Contains("buttons: ResumeBtn, RestartBtn, OptionBtn, QuitBtn", screens[0]);
                Assert.Contains("blur: on", screens[0]);
                Assert.Contains("UI_Main\n  UI_PauseMenu", screens[0]);
                Assert.DoesNotContain("UI_PauseMenu", screens[1]);
                Assert.Contains("UI_Main\n    buttons: MenuBtn", screens[1]);
                Assert.Contains("UI_Option\n    \"设置\"\n    \"音乐\"\n    \"音效\"\n    \"开\"", screens[2]);
                Assert.Contains("audio: closer_chapter1 (muted)", screens[2]);
                // Splitting on a string gives one more piece than there are matches, so 2 means
                // the restart started level 1-1 a second time.
                Assert.Equal(2, output.Split("GA.StartLevel Level-1-1").Length - 1);
                Assert.Contains("Girl at (0.0, 0.0, 0.0)", screens[3]);
                Assert.Contains("UI_StartMenu", screens[4]);

                // A second Play in the same run starts the game again; the music switch and the
                // muted track show that the option was kept.
                string again = run.Play(FromMap(1, 1) + "wait 4\nclick MenuBtn\nclick OptionBtn\nwait 1.2\nscreen\n");
                Assert.Contains("\"音乐\"\n    \"音效\"\n    \"开\"", GameRun.Screens(again)[0]);
                Assert.Contains("closer_chapter1 (muted)", again);
            }
        }

        [Fact]
        public void TheEndPointLeadsToTheNextLevelAndTheLastLevelStaysTheLast()
        {
            using (var run = new GameRun())
            {
                // A full push up for 2 s carries the girl about 8 units along +x, past the end
                // point at x 6; three seconds later the HUD is gone and the next level's start
                // line is logged.
                string output = run.Play(NewGame + "wait 4\njoystick 0 1 2\nwait 3\nscreen\nwait 5\n");
                Assert.DoesNotContain("UI_Main", GameRun.Screens(output)[0]);
                Assert.Contains("[Umeng] GA.FinishLevel Level-1-1", output);
                Assert.Contains("[Umeng] GA.StartLevel Level-1-2", output);

                // Unlocks up to chapter 6, level 1, so the map can open that level.
                run.SaveProgress(6, 1);
                // In this level the left push runs for 6 s, and the start line for Level-6-1
                // appears twice, so the level began again.
                string last = run.Play(FromMap(6, 1) + "wait 4\nscreen\njoystick -1 0 6\nwait 3\n");
                Assert.Contains("audio: Little Northern Europe", GameRun.Screens(last)[0]);
                Assert.Equal(2, last.Split("GA.StartLevel Level-6-1").Length - 1);
            }
        }

        [Fact]
        public void Level36EndsTheDemo()
        {
            using (var run = new GameRun())
            {
                run.SaveProgress(3, 6);
                // From level 3-6 the same run up to the end shows the demo-end window, its quit
                // button returns to the start menu, and no start line for Level-4-1 appears.
                string output = run.Play(FromMap(3, 6) + "wait 4\njoystick 0 1 2\nwait 8\nscreen\nclick QuitBtn\nwait 1.5\nscreen\n");
                string[] screens = GameRun.Screens(output);
                Assert.Contains("UI_DemoEnd\n    \"试玩版到此结束，感谢游玩\"", screens[0]);
                Assert.Contains("[Umeng] GA.FinishLevel Level-3-6", output);
                Assert.Contains("UI_StartMenu", screens[1]);
                Assert.DoesNotContain("GA.StartLevel Level-4-1", output);
            }
        }

        [Fact]
        public void TheStaffPointRollsTheEndCreditsThenReturnsToTheStart()
        {
            using (var run = new GameRun())
            {
                run.SaveProgress(6, 1);
                // A full push right for 6 s, the opposite of the push in the previous test,
                // reaches the credits; the 90-second wait lets them run back to the start menu.
                string output = run.Play(FromMap(6, 1) + "wait 4\njoystick 1 0 6\nwait 5\nscreen\nwait 90\nscreen\n");
                string[] screens = GameRun.Screens(output);
                Assert.Contains("UI_About_End\n    \"制作人员名单\"", screens[0]);
                Assert.DoesNotContain("UI_Main", screens[0]);
                Assert.Contains("UI_StartMenu", screens[1]);
            }
        }

        [Fact]
        public void ChapterFourHasFullShadowsButNotItsFirstLevel()
        {
            using (var run = new GameRun())
            {
                // Progress at 4-2 unlocks both levels. Only the first shows the chapter card and
                // keeps the faint 0.001 shadow seen in level 1-1, while level 2 has strength 1.
                run.SaveProgress(4, 2);
                string first = run.Play(FromMap(4, 1) + "wait 3\nscreen\n");
                Assert.Contains("UI_Chapter_White\n    \"章节 4\"", first);
                Assert.Contains("shadow strength 0.001", first);
                string second = run.Play(FromMap(4, 2) + "wait 3\nscreen\n");
                Assert.Contains("shadow strength 1", second);
                Assert.DoesNotContain("UI_Chapter", second);
            }
        }

        [Fact]
        public void Level32AsksForAnActivationCodeThatTheServerRefuses()
        {
            using (var run = new GameRun())
            {
                run.SaveProgress(3, 2);
                // Dumps: the code window 4 s in; the error after confirming with an empty field;
                // the code window back 2.5 s later; the same error for a typed code; the start
                // menu after the get-code button logs an opened address and quit is pressed.
                string output = run.Play(FromMap(3, 2) + "wait 4\nscreen\nclick ConfirmBtn\nwait 1.5\nscreen\nwait 2.5\nscreen\n"
                    + "type InputField ABCD-1234\nclick ConfirmBtn\nwait 1.5\nscreen\nwait 2.5\nclick GetCodeBtn\nwait 1.2\nclick QuitBtn\nwait 2\nscreen\n");
                string[] screens = GameRun.Screens(output);
                Assert.Contains("UI_ActiveCode\n    \"请输入激活码以继续游戏\"", screens[0]);
                Assert.Contains("UI_ActiveCodeError\n    \"激活码无效\"", screens[1]);
                Assert.DoesNotContain("UI_ActiveCode\n", screens[1]);
                Assert.Contains("UI_ActiveCode\n", screens[2]);
                Assert.Contains("UI_ActiveCodeError\n    \"激活码无效\"", screens[3]);
                Assert.Contains("[OpenURL] https://activation.example/article/code.html", output);
                Assert.Contains("UI_StartMenu", screens[4]);
            }
        }
    }

    /// <summary>
    /// The player under the main UI, in the test process.
    /// </summary>
    [Collection("Engine")]
    public class PlayerUITests
    {
        [Fact]
        public void ADestroyedPlayerNoLongerHearsTheJoystick()
        {
            Engine.Reset();
            GameSetting.Instance.Load();
            // The UI root on layer 5, the built-in UI layer, is created before ShowUI, as it is
            // when the game runs.
            new GameObject("UIRootAnchor", typeof(UIRoot)).layer = 5;
            var ui = (UI_Main)MBSingleton<UIManager>.Instance.ShowUI<UI_Main>();
            var types = new[] { typeof(PawnSimple), typeof(PathFinding), typeof(PlayerBehaviour) };
            var first = AssetPoolingBase<PlayerAssetManager>.Instance.CreateLocalPlayer("Girl", types).GetComponent<PlayerBehaviour>();
            Engine.Step();
            // Unity finishes a Destroy at the end of the frame, so the step after it completes the
            // removal before the second player is made.
            Object.Destroy(first.gameObject);
            Engine.Step();
            var second = AssetPoolingBase<PlayerAssetManager>.Instance.CreateLocalPlayer("Girl", types).GetComponent<PlayerBehaviour>();
            // Raises the joystick's move event directly: the live player enters state 2 and the
            // destroyed one must not.
            ui.joystick.onMove.Invoke(Vector2.up);
            Assert.Equal(2, second.FSM.CurrentStateId);
            Assert.NotEqual(2, first.FSM.CurrentStateId);
        }
    }
}
