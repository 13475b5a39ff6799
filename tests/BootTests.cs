/*
 * Runs the game as a separate process through GameRun, feeds it input scripts and checks what it
 * prints for the boot sequence. The sequence is the splash screens, then the version check against
 * the version file that GameRun's proxy serves, then the install check, then the start menu. Most
 * tests change only what the version file holds or whether the proxy is running. One test drives
 * UnityNetRequest directly inside the test process.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// Boot: the splash screens, the install and version checks, then the start menu.
    /// </summary>
    public class BootTests
    {
        /// <summary>
        /// Only waits out the splash screens, unlike GameRun.ToMenu, which also clicks TouchBtn;
        /// the update dialogs are checked before any tap.
        /// </summary>
        const string ToMenu = "wait 20\n";

        [Fact]
        public void BootShowsTheSplashScreensThenTheLocalizedStartMenu()
        {
            using (var run = new GameRun())
            {
                // The screen at 2 s catches the warning logo and the one at 20 s the tap prompt.
                // The 1.2 s after TouchBtn lets the tap panel fade before the last screen.
                string output = run.Play("wait 2\nscreen\nwait 18\nscreen\nclick TouchBtn\nwait 1.2\nscreen\n");
                Assert.Contains("UI_Logo_Warning\n    \"抵制不良游戏", output);
                Assert.Contains("UI resource UI_Logo is loaded.", output);
                Assert.Contains("[VideoPlayer] playing jar:file://", output);
                Assert.Contains("\"点击屏幕开始\"", output);
                Assert.Contains("\"v1.0.0\"", output);
                Assert.Contains("audio: closer_ui", output);
                // No saved progress: the continue button stays hidden after the tap panel fades.
                string menu = output.Substring(output.LastIndexOf("=== screen"));
                Assert.Contains("buttons: NewGameBtn, CreditsBtn", menu);
                Assert.DoesNotContain("点击屏幕开始", menu);
            }
        }

        [Fact]
        public void ForcedUpdateStopsBootAndOpensTheDownload()
        {
            // The version file reports 1.0.1 against the game's own v1.0.0 with force_update "1",
            // which the test expects to give the forced dialog and no start menu.
            using (var run = new GameRun("1.0.1", "1"))
            {
                string output = run.Play(ToMenu + "wait 5\nscreen\nclick UpdateBtn\nwait 1.5\n");
                Assert.Contains("UI_Update_Force", output);
                Assert.DoesNotContain("UI_StartMenu", output);
                Assert.Contains("[OpenURL] http://huodong3.3839.com/download/latest.apk", output);
            }
        }

        [Fact]
        public void OptionalUpdateCanBeCancelledAndBootGoesOn()
        {
            // force_update "2" with a newer version is expected to give the weak dialog, whose
            // CancelBtn lets boot reach the start menu.
            using (var run = new GameRun("1.1.0", "2"))
            {
                string output = run.Play(ToMenu + "screen\nclick CancelBtn\nwait 1.5\nscreen\n");
                Assert.Contains("UI_Update_Weak", output);
                Assert.Contains("buttons: UpdateBtn, CancelBtn", output);
                Assert.Contains("UI_StartMenu", output.Substring(output.LastIndexOf("=== screen")));
            }
        }

        [Fact]
        public void SameVersionAnotherCodeOrNoServerShowNoUpdateAndBootGoesOn()
        {
            // Four runs share one GameRun, and each changes one thing. The first has the same
            // version. The second has a newer version but code "101" instead of SetVersion's
            // default "100". The third has a body that is not JSON. The fourth has no server at
            // all.
            using (var run = new GameRun("1.0.0", "1"))
            {
                Assert.Contains("UI_StartMenu", run.Play(ToMenu + "screen\n"));
                run.SetVersion("1.1.0", "1", "101");
                Assert.Contains("UI_StartMenu", run.Play(ToMenu + "screen\n"));
                System.IO.File.WriteAllText(run.VersionFile, "<html>502 Bad Gateway</html>");
                Assert.Contains("UI_StartMenu", run.Play(ToMenu + "screen\n"));
                run.Server.Dispose();
                string output = run.Play(ToMenu + "screen\n");
                Assert.Contains("VersionInfo isNetworkError", output);
                Assert.Contains("UI_StartMenu", output);
                Assert.DoesNotContain("UI_Update", output);
            }
        }

        [Fact]
        public void ARequestWithoutFieldsIsSentAndAnswered()
        {
            var res = new Common.UnityNetAsyncResult();
            var request = Common.UnityNetRequest.Request(Common.UnityNetRequest.HttpMethod.GET, "file:///no-such-file", null, null, res);
            // Nothing runs the engine here, so the request's enumerator is stepped by hand until
            // it ends; the loop body is empty on purpose.
            while (request.MoveNext())
            {
            }
            Assert.True(res.isDone);
        }

        [Fact]
        public void TheInstallCheckIsRefusedByTheServerAndBootGoesOn()
        {
            using (var run = new GameRun())
            {
                string output = run.Play(ToMenu + "screen\n");
                // The proxy answers the install check's CONNECT with 403 and records it in its
                // Log, which is separate from the game's output.
                Assert.Contains("[GameServer] CONNECT huodong3.3839.com:443 -> 403 Forbidden", run.Server.Log);
                Assert.DoesNotContain("UI_CheckInstall", output);
                Assert.Contains("UI_StartMenu", output);
            }
        }
    }
}
