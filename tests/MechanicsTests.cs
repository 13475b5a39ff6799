using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using cytazo.indiegame;
using renbezo.levelmaker;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The level mechanics played in their levels: walls and the wall lever (Level-2-3), colour
    /// boxes (Level-2-4), the plate puzzle (Level-2-5), water (Level-3-1), hide areas (Level-3-3).
    /// </summary>
    public class MechanicsTests
    {
        /// <summary>
        /// The screens of the script played in the level from saved progress, then the whole output.
        /// </summary>
        static string[] Play(int chapter, int level, string script)
        {
            using (var run = new GameRun())
            {
                run.SaveProgress(chapter, level);
                string output = run.Play(GameRun.ToMenu + "click ContinueBtn\nwait 1.2\nclick Chapter-" + chapter + "\nclick Level-" + level + "\nwait 4\n" + script);
                Assert.Contains("[Umeng] GA.StartLevel Level-" + chapter + "-" + level, output);
                Assert.DoesNotContain("Exception", output);
                return GameRun.Screens(output).Append(output).ToArray();
            }
        }

        /// <summary>
        /// The first line of the screen that starts, after its indent, with the text.
        /// </summary>
        static string Line(string screen, string start)
        {
            return screen.Split('\n').First(l => l.TrimStart().StartsWith(start));
        }

        [Fact]
        public void WallBlocksTheLeverSwitchesTheWallsAndTheOpenWallHidesThePlayer()
        {
            var s = Play(2, 3, "joystick 0 1 1.5\nscreen\njoystick 1 0 0.3\nscreen\nbutton ABtn 0.1\nwait 3\nscreen\nwait 6\nscreen\njoystick 0 0.3 1\nscreen\njoystick 0 0.3 1.5\nscreen\n");
            Assert.Contains("Girl at (2.2, 0.0, -0.0)", s[0]);
            Assert.Contains("touch controls: Joystick, ABtn", s[1]);
            Assert.Contains("AButton at (2.0, 2.0, -2.0)", s[1]);
            // The lever: the player at the lever, the HUD closed, the camera at the first wall.
            Assert.Contains("windows:\n  (none)", s[2]);
            Assert.Contains("camera: Main3DCamera(Clone) at (-7.1, 11.0, -1.1)", s[2]);
            Assert.Contains("Girl at (1.2, 0.0, -2.0)", s[2]);
            Assert.Contains("Wall at (3.0, 0.0, 0.0) [ScenceInteractItem,AssetPoolingItem,WallBorderCtr,NoBorderWall_Control]", s[3]);
            Assert.Contains("NoBorderWall at (0.0, 0.0, 3.0) [ScenceInteractItem,AssetPoolingItem,WallBorderCtr,Wall_Control]", s[3]);
            Assert.Contains("UI_Main", s[3]);
            Assert.Contains("Girl at (3.2, 0.0, -2.0) [DontDestroy,AnimationController,PawnSimple,ScenceInteractReceiver,PathFinding,PlayerBehaviour] layer LocalPlayer tag HidePlayer", s[4]);
            // No footprints inside the open wall (from x 2.2 on).
            Assert.DoesNotMatch(@"S02_FogSpread at \([23]\.", s[4]);
            Assert.DoesNotContain("tag HidePlayer", Line(s[5], "Girl at (6.2, 0.0, -2.0)"));
        }

        [Fact]
        public void BoxesArePushedWithTheirSoundMergeAndTheLeverMakesTheMergedBoxHideThePlayer()
        {
            var s = Play(2, 4, "joystick 0.3 0 1.5\nscreen\njoystick -0.3 0 1.5\njoystick -1 0 1\nbutton ABtn down\nwait 2\njoystick -1 0 down\nwait 0.3\nscreen\njoystick up\nwait 0.5\njoystick -1 0 down\nwait 0.3\nscreen\nwait 1.5\njoystick up\nbutton ABtn up\nwait 2\nscreen\njoystick 0 -0.3 0.8\nbutton ABtn 0.1\nwait 8\njoystick 0 0.3 1.4\njoystick -0.3 0 1\nscreen\n");
            // A blue box without its line lets the player in but does not hide her.
            Assert.Contains("layer LocalPlayer", Line(s[0], "Girl at (-0.0, 0.0, -3.0)"));
            Assert.Contains("ColorBox at (0.0, 0.0, 3.5)", s[1]);
            Assert.Contains("audio: closer_chapter2, tuixiangzi", s[1]);
            // The second push sounds again.
            Assert.Contains("ColorBox at (0.0, 0.0, 3.9)", s[2]);
            Assert.Contains("audio: closer_chapter2, tuixiangzi", s[2]);
            // Merged: the blue box took the red one's place and both colours; the red one is gone.
            Assert.Equal(3, s[3].Split("ColorBox at").Length);
            Assert.Contains("ColorBox at (0.0, 0.0, 6.0) [ScenceInteractItem,AssetPoolingItem,ColorBox_Control]\n    S03_Box01 at (0.0, 0.0, 6.0) material _Color RGBA(1.000, 0.000, 1.000, 1.000)", s[3]);
            // The lever listed the red box; it now switches the merged box, whose colour hides.
            Assert.Contains("S03_Box01_Line at (0.0, 0.0, 6.0) layer ScenceInteract material _Line 0", s[4]);
            Assert.Contains("layer HideArea", Line(s[4], "Girl at (-0.0, 0.0, 6.0)"));
        }

        [Fact]
        public void StarsFlashTheOrderAndOnlyThatOrderOfPlatesOpensTheWall()
        {
            string flashes = string.Concat(Enumerable.Repeat("wait 0.25\nscreen\n", 29));
            var s = Play(2, 5, flashes + "joystick 0 0.3 1\njoystick -0.3 0 1\njoystick 0.3 0 2\nwait 1\nscreen\njoystick 0 -0.3 0.6\nbutton ABtn 0.1\nwait 8\njoystick -0.3 0 2.5\njoystick 0 0.3 1.4\njoystick 0.3 0 2\nwait 5\nscreen\njoystick -0.3 0 1\njoystick 0 0.3 2\n");
            // Star ids by the z of their light's mirror: 2 is star 1, 0 is star 3, -2 is star 2.
            string order = "";
            foreach (var screen in s.Take(29))
            {
                foreach (Match m in Regex.Matches(screen, @"Network_Point_Mirror at \(5\.0, -?[\d.]+, (-?[\d.]+)\).*RGBA\(1\.000, 1\.000, 1\.000, ([\d.]+)\)"))
                {
                    string id = m.Groups[1].Value == "2.0" ? "1" : m.Groups[1].Value == "0.0" ? "3" : "2";
                    if (float.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture) < 0.5f && !order.EndsWith(id))
                    {
                        order += id;
                    }
                }
            }
            Assert.Equal(3, order.Distinct().Count());
            Assert.Contains(order.Substring(0, 3), "132132");
            // Plates 3, 1, 3, 2: the wall stays.
            Assert.Contains("Wall at (4.0, 0.0, 0.0) [ScenceInteractItem,AssetPoolingItem,Wall_Control,WallBorderCtr]", s[29]);
            // The lever starts a fresh try; plates 1, 3, 2 open the wall and the player walks through.
            Assert.Contains("Wall at (4.0, 0.0, 0.0) [ScenceInteractItem,AssetPoolingItem,WallBorderCtr,NoBorderWall_Control]", s[30]);
            Assert.Equal(1, Regex.Matches(s[31], "Open Door!").Count);
            Assert.Contains("[Umeng] GA.FinishLevel Level-2-5", s[31]);
        }

        [Fact]
        public void WaterSoundsTheStepsAndWidensTheHearingWhileThePlayerIsInIt()
        {
            var s = Play(3, 1, "joystick -1 0 0.25\nwait 0.5\nscreen\njoystick -0.3 0 down\nwait 2\nscreen\njoystick up\njoystick 0.3 0 down\nwait 2.5\njoystick up\njoystick 1 0 0.25\nwait 0.5\nscreen\njoystick -1 0 0.75\nscreen\n");
            // Running 8 units from the enemy: unheard on land.
            Assert.Contains("StandRotateControl", Line(s[0], "Enemy at (-8.0, 0.0, 2.0)"));
            Assert.Contains("audio: closer_chapter3, caishui", s[1]);
            Assert.Contains("Girl at (0.0, 0.0, 5.0)", s[1]);
            // Out of the water again the steps are silent and a run 8.5 units away goes unheard.
            Assert.Contains("audio: closer_chapter3\n", s[2]);
            Assert.Matches(@"Girl at \(-?0\.0, 0\.0, -1\.0\)", s[2]);
            Assert.Contains("StandRotateControl", Line(s[2], "Enemy at"));
            // Running in the water at the same distance: heard.
            Assert.DoesNotContain("StandRotateControl", Line(s[3], "Enemy at"));
        }

        [Fact]
        public void HideAreaHidesWhileInsideAndTheDynamicOneOnlyWhileShown()
        {
            string samples = string.Concat(Enumerable.Repeat("wait 1\nscreen\n", 7));
            var s = Play(3, 3, "joystick -0.3 0 1.5\nscreen\njoystick 0.3 0 1.5\nscreen\njoystick 0.3 0 1.5\n" + samples);
            Assert.Contains("layer HideArea", Line(s[0], "Girl at (0.0, 0.0, 3.0)"));
            Assert.Contains("layer LocalPlayer", Line(s[1], "Girl at"));
            int shown = 0;
            foreach (var screen in s.Skip(2).Take(7))
            {
                bool full = Line(screen, "Fog at").EndsWith("RGBA(1.000, 1.000, 1.000, 0.500)");
                Assert.Equal(full, Line(screen, "Girl at (-0.0, 0.0, -3.0)").EndsWith("layer HideArea"));
                shown += full ? 1 : 0;
            }
            Assert.InRange(shown, 2, 5);
        }
    }

    /// <summary>
    /// The rules under the mechanics, run in this process.
    /// </summary>
    [Collection("Engine")]
    public class MechanicsRulesTests
    {
        /// <summary>
        /// A level as the game starts it: settings, pools, the HUD and the start point.
        /// </summary>
        static void Level()
        {
            Engine.Reset();
            GameSetting.Instance.Load();
            // A level whose chapter adds nothing to the camera or the player.
            RuntimeGlobalValue.CurrentLevelName = "Level-4-1";
            AssetPoolingBase<AudioAssetManager>.Instance.InitPool(5);
            AssetPoolingBase<EffectAssetManager>.Instance.InitPool();
            AssetPoolingBase<InteractAssetManager>.Instance.InitPool();
            Engine.Step();
            new GameObject("UIRootAnchor", typeof(UIRoot)).layer = 5;
            MBSingleton<UIManager>.Instance.ShowUI<UI_Main>();
            Item(InteractItemType.StartPoint, Vector3.zero, "1");
        }

        /// <summary>
        /// An item with its data set as the level data sets it.
        /// </summary>
        static ScenceInteractItem Item(InteractItemType type, Vector3 position, string data, string data2 = null)
        {
            var item = MBSingleton<ScenceInteractObjectManager>.Instance.CreatItem(type, position);
            item.InnerData = new InteractItem { type = type, position = position, scale = Vector3.one, simpleData = data, simpleData2 = data2 };
            return item;
        }

        /// <summary>
        /// The player as the level makes it, placed at the start point.
        /// </summary>
        static PlayerBehaviour Player()
        {
            var player = AssetPoolingBase<PlayerAssetManager>.Instance.CreateLocalPlayer("Girl", typeof(PawnSimple), typeof(ScenceInteractReceiver), typeof(PathFinding), typeof(PlayerBehaviour));
            Engine.Run(0.5f);
            return player.GetComponent<PlayerBehaviour>();
        }

        [Fact]
        public void TheSoulSwitchTakesItsCameraPointAlikeOnACommaLocale()
        {
            Level();
            var soulSwitch = Item(InteractItemType.BodySwitch, new Vector3(0, 0, 2), "b1", "1.5,0,-4.5").GetComponent<BodySwitch_Control>();
            Item(InteractItemType.Body, new Vector3(0, 0, -4), "b1");
            var pb = Player();
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                soulSwitch.TriggerIn(pb);
                pb.OnABtnUp();
                Engine.Run(10);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal(new Vector3(1.5f, 0, -4.5f), GameObject.Find("moveObj").transform.position);
        }

        [Fact]
        public void DyingMidPushEndsThePushSoTheBoxCanBePushedAfterTheRestart()
        {
            Level();
            var item = AssetPoolingBase<InteractAssetManager>.Instance.GetSII("ColorBox");
            item.InnerData = new InteractItem { type = InteractItemType.ColorBox, position = new Vector3(0, 0, 2), scale = Vector3.one, simpleData = "b", simpleData2 = "1", simpleData3 = "255,0,0,255" };
            var box = item.GetComponent<ColorBox_Control>();
            var pb = Player();
            box.TriggerIn(pb);
            pb.OnABtnDown();
            Engine.Run(2);
            Assert.NotNull(box.GetComponent<CharacterController>());
            pb.SwicthTo((int)UnitStateType.Death);
            Engine.Run(0.1f);
            Assert.Null(box.GetComponent<CharacterController>());

            // The restart ends and begins the level's items again, with a new player.
            box.End();
            item.InnerData = item.InnerData;
            Object.Destroy(pb.gameObject);
            pb = Player();
            box.TriggerIn(pb);
            pb.OnABtnDown();
            Assert.False(pb.PawnContorl.EnableRotation);
        }

        [Fact]
        public void WallBorderPlacesTheCornersAndSwapsTheWallOnlyWhenTheFadeEnds()
        {
            Engine.Reset();
            var go = Object.Instantiate(Resources.Load<GameObject>("Interact/Wall"));
            var item = new InteractItem { type = InteractItemType.Wall, simpleData = "w", scale = Vector3.one };
            item.simpleData3 = "{\"positions\":[{\"x\":1,\"y\":0,\"z\":-2},{\"x\":1,\"y\":0,\"z\":2},{\"x\":1,\"y\":2,\"z\":-2},{\"x\":1,\"y\":2,\"z\":2}]}";
            item.AddParam<IIParam_Collider>().size = new Vector3(1, 2, 4);
            go.AddComponent<ScenceInteractItem>().InnerData = item;
            Assert.Equal(new Vector3(1, 0, 2), go.transform.Find("Border/GG_RightDown").position);
            Assert.Equal(new Vector3(1, 2, 2), go.transform.Find("Border/GG_UpRight").position);
            var border = go.GetComponent<WallBorderCtr>();
            Assert.Equal("w", border.Id);
            Assert.False(go.GetComponent<Collider>().isTrigger);

            border.Switch();
            Engine.Run(1f);
            Assert.NotNull(go.GetComponent<Wall_Control>());
            Engine.Run(1.2f);
            Assert.Null(go.GetComponent<Wall_Control>());
            Assert.NotNull(go.GetComponent<NoBorderWall_Control>());
            Assert.True(go.GetComponent<Collider>().isTrigger);
            Assert.Equal(0f, go.GetComponentInChildren<Renderer>().material.GetFloat("_Line"));

            border.Switch();
            Engine.Run(2.2f);
            Assert.NotNull(go.GetComponent<Wall_Control>());
            Assert.False(go.GetComponent<Collider>().isTrigger);
        }

        [Fact]
        public void AnItemTellsTheSideOfATallBoxThatAUnitTouches()
        {
            Engine.Reset();
            var item = new GameObject("Item").AddComponent<ScenceInteractItem>();
            item.colliderSize = new Vector3(1, 4, 1);
            var unit = new GameObject("Unit", typeof(SphereCollider));
            unit.transform.position = new Vector3(1, 0, 0);
            item.SendMessage("OnTriggerEnter", unit.GetComponent<Collider>());
            Assert.Equal(ScenceInteractItem.TouchSide.Right, item.touchSide);
        }
    }
}
