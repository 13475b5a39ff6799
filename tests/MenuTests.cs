/*
 * Runs start-menu scripts through GameRun and checks which buttons and windows each screen dump
 * lists, whether a level's analytics start line appears, and what the level map unlocks.
 * SaveProgress seeds a chapter and level before a Play, and without it the menu acts as on a first
 * start. Two Plays in one run share the saved state, which the last test uses to check that
 * progress carries over.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// The start menu: new game, continue and the level map, credits, progress kept across starts.
    /// </summary>
    public class MenuTests
    {
        [Fact]
        public void NewGameWithoutProgressStartsLevel11()
        {
            using (var run = new GameRun())
            {
                // With no saved progress, new game skips the restart prompt and goes straight into
                // level 1-1.
                string output = run.Play(GameRun.ToMenu + "click NewGameBtn\nwait 4\nscreen\n");
                Assert.Contains("[Umeng] GA.StartLevel Level-1-1", output);
                Assert.Contains("UI_Main", GameRun.Screens(output)[0]);
                Assert.DoesNotContain("UI_Restart", output);
            }
        }

        [Fact]
        public void NewGameWithProgressAsksFirstAndBothAnswersWork()
        {
            using (var run = new GameRun())
            {
                run.SaveProgress(2, 3);
                // Trace: new game shows the prompt (dump 0); quit closes it (dump 1); new game and
                // then restart start level 1-1; the pause menu's quit and the touch button lead
                // back to the menu, and continue opens the map (dump 2).
                string output = run.Play(GameRun.ToMenu + "click NewGameBtn\nwait 1.2\nscreen\nclick QuitBtn\nwait 1.2\nscreen\nclick NewGameBtn\nwait 1.2\nclick RestartBtn\nwait 4\nclick MenuBtn\nclick QuitBtn\nwait 1.5\nclick TouchBtn\nwait 1.2\nclick ContinueBtn\nwait 1.2\nscreen\n");
                string[] screens = GameRun.Screens(output);
                Assert.Contains("buttons: RestartBtn, QuitBtn", screens[0]);
                Assert.DoesNotContain("UI_Restart", screens[1]);
                Assert.Contains("buttons: ContinueBtn, NewGameBtn, CreditsBtn", screens[1]);
                Assert.Contains("[Umeng] GA.StartLevel Level-1-1", output);
                // The restart wiped the saved progress: the map is back at chapter 1, level 1.
                Assert.Contains("\"章节 1\"", screens[2]);
                // Only level 1 is open again, so the restart dropped the progress saved at 2-3.
                Assert.Contains("Level-1, Level-2 (disabled)", screens[2]);
            }
        }

        [Fact]
        public void ContinueShowsTheChaptersAndLevelsThatProgressUnlocked()
        {
            using (var run = new GameRun())
            {
                run.SaveProgress(2, 3);
                // The map opens on the saved chapter 2, then chapter 1 and chapter 3 are viewed,
                // then level 2-3 is entered.
                string output = run.Play(GameRun.ToMenu + "click ContinueBtn\nwait 1.2\nscreen\nclick Chapter-1\nscreen\nclick Chapter-3\nscreen\nclick Chapter-2\nclick Level-3\nwait 4\nscreen\n");
                string[] screens = GameRun.Screens(output);
                Assert.Contains("\"章节 2\"", screens[0]);
                // At progress 2-3, chapter 2 enables levels up to 3 of its 5, the finished chapter
                // 1 enables all six, and the later chapter 3 enables none.
                Assert.Contains("Level-1, Level-2, Level-3, Level-4 (disabled), Level-5 (disabled), BackBtn", screens[0]);
                Assert.Contains("Level-1, Level-2, Level-3, Level-4, Level-5, Level-6, BackBtn", screens[1]);
                Assert.Contains("Level-1 (disabled), Level-2 (disabled), Level-3 (disabled), Level-4 (disabled), Level-5 (disabled), Level-6 (disabled), BackBtn", screens[2]);
                Assert.Contains("[Umeng] GA.StartLevel Level-2-3", output);
                Assert.Contains("UI_Main", screens[3]);
            }
        }

        [Fact]
        public void MapBackAndCreditsCloseOverTheMenu()
        {
            using (var run = new GameRun())
            {
                run.SaveProgress(1, 1);
                // Back closes the map, credits opens over the menu and close removes it, each
                // dumped right after.
                string output = run.Play(GameRun.ToMenu + "click ContinueBtn\nwait 1.2\nclick BackBtn\nscreen\nclick CreditsBtn\nwait 1.2\nscreen\nclick CloseBtn\nscreen\n");
                string[] screens = GameRun.Screens(output);
                Assert.DoesNotContain("UI_LevelMap", screens[0]);
                Assert.Contains("UI_About\n    \"制作人员名单\"", screens[1]);
                Assert.DoesNotContain("UI_About", screens[2]);
                Assert.Contains("UI_StartMenu", screens[2]);
            }
        }

        [Fact]
        public void ProgressLastsToTheNextStart()
        {
            using (var run = new GameRun())
            {
                // Finishes level 1-1 by running past its end point; only the next Play's dumps are
                // checked.
                run.Play(GameRun.ToMenu + "click NewGameBtn\nwait 4\njoystick 0 1 2\nwait 8\n");
                string output = run.Play(GameRun.ToMenu + "screen\nclick ContinueBtn\nwait 1.2\nscreen\n");
                string[] screens = GameRun.Screens(output);
                Assert.Contains("buttons: ContinueBtn, NewGameBtn, CreditsBtn", screens[0]);
                // Finishing 1-1 unlocked 1-2, while level 3 stays disabled.
                Assert.Contains("Level-1, Level-2, Level-3 (disabled)", screens[1]);
            }
        }
    }
}
