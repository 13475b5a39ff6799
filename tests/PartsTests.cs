/*
 * Builds game components directly in the test process, on fresh GameObjects, and drives them with
 * Engine.Step, Engine.Run and Engine.Execute, checking positions, materials, windows, saved files
 * and raised events. Each test starts from an engine reset by the constructor. The Engine
 * collection keeps these tests from running in parallel with the other engine tests. Tests that
 * change process-wide state, such as the current culture, the screen size, static events or the
 * quality level, restore it in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using cytazo.indiegame;
using renbezo.levelmaker;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Parts that scenes, prefabs or the level editor attach, attached here the same way.
    /// </summary>
    [Collection("Engine")]
    public class PartsTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this reset runs before every test in the
        /// class.
        /// </summary>
        public PartsTests()
        {
            Engine.Reset();
        }

        /// <summary>
        /// Passes when the straight-line distance is within the tolerance, 0.05 by default, and the
        /// failure message prints both vectors.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
        {
            Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + ", got " + actual);
        }

        /// <summary>
        /// An end point with a non-trigger sphere collider, a ping-pong move and a camera
        /// parameter, so serialising, loading and cloning it exercise three kinds of parameter.
        /// </summary>
        static InteractItem MovingItem()
        {
            var item = new InteractItem { type = InteractItemType.EndPoint, position = new Vector3(-4, 0, 1), scale = new Vector3(2, 2, 2), mode = InteractItem.InteractModel.Tap, simpleData = "a" };
            item.parameters.Add(new IIParam_Collider { colliderType = IIParam_Collider.ColliderType.Sphere, radius = 1.5f, isTrigger = false });
            item.parameters.Add(new IIParam_Move { moveMode = IIParam_Move.MoveModel.Pingpong, costTime = 2, points = { new Vector3(0, 0, 3) }, pointParams = { "run" } });
            item.parameters.Add(new IIParam_Camera { cameraMode = IIParam_Camera.CameraMode.PathMove, targetPos = new Vector3(1, 2, 3), method = IIParam_Camera.TweenMethod.EaseIn });
            return item;
        }

        [Fact]
        public void LevelMakerBuildsItemsWithModelsAndCollidersAndExportsThemBack()
        {
            var lm = new GameObject("LevelMaker").AddComponent<LevelMaker>();
            lm.downloadHelper = lm.gameObject.AddComponent<DownloadHelper>();
            // Items are placed relative to the LevelMaker, so the start point at (1, 0, 2) lands
            // at (11, 0, 2).
            lm.transform.position = new Vector3(10, 0, 0);
            var start = new InteractItem { type = InteractItemType.StartPoint, position = new Vector3(1, 0, 2), rotation = new Vector3(0, 90, 0), scale = Vector3.one };
            start.parameters.Add(new IIParam_Collider { colliderType = IIParam_Collider.ColliderType.Box, size = new Vector3(1, 2, 3) });
            // Round-trips through JSON so the InnerList setter builds from freshly parsed data;
            // the export is later compared with this same text.
            string json = IDataCell.SerializeList(new List<InteractItem> { start, MovingItem() });

            lm.InnerList = IDataCell.DeserializeList<InteractItem>(json);
            var items = lm._scenceInteractList.ToArray();
            Assert.Equal(new[] { "StartPoint", "EndPoint" }, items.Select(i => i.name));
            Assert.NotNull(items[0].child);
            Assert.Equal(new Vector3(11, 0, 2), items[0].transform.position);
            Assert.Equal(new Vector3(1, 2, 3), items[0].GetComponent<BoxCollider>().size);
            Assert.Equal(1.5f, items[1].GetComponent<SphereCollider>().radius);
            Assert.Equal(json, IDataCell.SerializeList(lm.InnerList));

            // Index 2 is past the two items and leaves the list as it is; index 0 removes and
            // destroys the start point.
            lm.RemoveInteract(2);
            lm.RemoveInteract(0);
            // Destroying the end point directly leaves its entry in the list as a destroyed
            // reference until ClearNull drops it.
            UnityEngine.Object.Destroy(items[1].gameObject);
            Engine.Step();
            // Unity's == reports a destroyed object as null, which Assert.Null would not see.
            Assert.True(items[0] == null);
            Assert.Single(lm._scenceInteractList);
            lm.ClearNull();
            Assert.Empty(lm._scenceInteractList);
            var placed = new GameObject("Placed");
            new GameObject("Model").transform.parent = placed.transform;
            placed.transform.parent = lm.transform;
            var added = placed.AddComponent<LevelItem>();
            // Adding the same item twice keeps a single entry, and the item takes its first child
            // as its model.
            lm.AddInteract(added);
            lm.AddInteract(added);
            Assert.Equal("Model", added.child.name);
            Assert.Single(lm._scenceInteractList);
            // With the parent scaled by 2, UpdateData still leaves the item's local scale at one,
            // and a second call changes nothing.
            lm.transform.localScale = new Vector3(2, 2, 2);
            added.UpdateData();
            added.UpdateData();
            Assert.Equal(Vector3.one, added.transform.localScale);
            // ClearAll destroys the items, which the step completes, and empties the data list as
            // well.
            lm.ClearAll();
            Engine.Step();
            Assert.True(added == null);
            Assert.Empty(lm.InnerList);
        }

        [Fact]
        public void DownloadHelperRemoteFailureGivesNoModelAndLoadsTheQueueOn()
        {
            var helper = new GameObject("LevelMaker").AddComponent<DownloadHelper>();
            // Port 1 on the loopback address refuses connections, so both remote requests fail.
            helper.localLoad = false;
            helper.urlRoot = "http://127.0.0.1:1/";
            var got = new List<GameObject>();
            helper.LoadItem("StartPoint", got.Add);
            helper.LoadItem("EndPoint", got.Add);
            // The second request is queued while the first is still loading.
            Assert.True(helper.isLoading);
            // Allows up to 600 frames for the queue to drain; each failed load still calls back,
            // with null.
            for (int i = 0; i < 600 && helper.isLoading; i++)
            {
                Engine.Step();
            }
            Assert.Equal(new GameObject[] { null, null }, got);
            // After the failures the helper still loads a scene and then a queued item, which
            // gives the third callback.
            helper.LoadScene("Level-1-1");
            helper.LoadItem("EndPoint", got.Add);
            for (int i = 0; i < 600 && got.Count < 3; i++)
            {
                Engine.Step();
            }
            Assert.False(helper.isLoading);
            Assert.Equal(3, got.Count);
        }

        [Fact]
        public void DownloadHelperLoadsItsSceneOnceThenTheItemsQueuedMeanwhile()
        {
            var go = new GameObject("LevelMaker");
            UnityEngine.Object.DontDestroyOnLoad(go);
            // The helper is added while the object is inactive, so its startup waits until
            // currentScene is set and SetActive runs.
            go.SetActive(false);
            var helper = go.AddComponent<DownloadHelper>();
            helper.currentScene = "Level-1-1";
            int loads = 0;
            // Counts every scene load in the process; it is unsubscribed in finally so later tests
            // do not keep counting.
            Action<Scene, LoadSceneMode> count = (_, _) => loads++;
            SceneManager.sceneLoaded += count;
            try
            {
                go.SetActive(true);
                var got = new List<GameObject>();
                helper.LoadItem("StartPoint", got.Add);
                Engine.Run(1f);
                // The scene loads once, and the item requested during that load is delivered after
                // it.
                Assert.Equal(1, loads);
                Assert.NotNull(got.Single());
                Assert.False(helper.isLoading);
            }
            finally
            {
                SceneManager.sceneLoaded -= count;
            }
        }

        [Fact]
        public void StarHeightsReadWithAPointOnACommaLocale()
        {
            var culture = CultureInfo.CurrentCulture;
            // German formatting uses a comma as the decimal separator, so a culture-dependent
            // parse of 2.5 would not give 2.5.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var lm = new GameObject("LevelMaker").AddComponent<LevelMaker>();
                lm.downloadHelper = lm.gameObject.AddComponent<DownloadHelper>();
                var star = new InteractItem { type = InteractItemType.Star, scale = Vector3.one, simpleData2 = "2.5", simpleData3 = "0,-1.5,0" };
                lm.InnerList = new List<InteractItem> { star };
                var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Interact/Star"));
                go.AddComponent<ScenceInteractItem>().InnerData = star;
                // Checks both the star built through LevelMaker and the one built by setting
                // InnerData: the point sits at the height in simpleData2 and the mirror at the
                // vector in simpleData3.
                foreach (var root in new[] { lm._scenceInteractList[0].transform, go.transform })
                {
                    var points = root.GetComponentsInChildren<Transform>();
                    Assert.Equal(new Vector3(0, 2.5f, 0), points.Single(t => t.name == "Network_Point").localPosition);
                    Assert.Equal(new Vector3(0, -1.5f, 0), points.Single(t => t.name == "Network_Point_Mirror").localPosition);
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DataFileManagerSavesAndLoadsItemsThroughItsFileFunctions()
        {
            var files = new Dictionary<string, string>();
            var dfm = DataFileManager.Instance;
            // Files live in a dictionary, so no disk is touched, and names that are missing load
            // as null.
            dfm.SaveFileFunc = (n, t) => files[n] = t;
            dfm.LoadFileFunc = n => files.TryGetValue(n, out var t) ? t : null;
            // The manager is a shared instance, so its cache is cleared before the test starts and
            // again before the last read.
            dfm.ClearCache();
            dfm.SetData("Level-9-1", new List<InteractItem> { MovingItem() });
            Assert.True(dfm.IsDataExist("Level-9-1"));
            Assert.False(dfm.IsDataExist("Level-9-2"));
            var loaded = dfm.GetData<InteractItem>("Level-9-1");
            Assert.Equal(files["Level-9-1"], IDataCell.SerializeList(loaded));
            // A clone serialises to the same text as the saved file.
            Assert.Equal(files["Level-9-1"], IDataCell.SerializeList(new List<InteractItem> { (InteractItem)MovingItem().Clone() }));
            // Reads are served from the cache as the same objects until ClearCache; after that the
            // file is parsed again into new ones.
            Assert.Same(loaded[0], dfm.GetData<InteractItem>("Level-9-1")[0]);
            dfm.ClearCache();
            Assert.NotSame(loaded[0], dfm.GetData<InteractItem>("Level-9-1")[0]);
        }

        [Fact]
        public void XTTouchRaisesGesturesByScreenHalfAndIgnoresTouchesOverNGUI()
        {
            var seen = new List<string>();
            // Records each gesture type the static event raises; the handler is removed in finally
            // because the event outlives the test.
            Action<XTTouch.TouchType, Touch> handler = (t, _) => seen.Add(t.ToString());
            XTTouch.On_Touch += handler;
            try
            {
                var touch = new GameObject("XTTouch").AddComponent<XTTouch>();
                // Runs one input command and returns the distinct gesture names it raised, in the
                // order first seen.
                Func<string, string> run = cmd =>
                {
                    seen.Clear();
                    Engine.Execute(cmd);
                    return string.Join(",", seen.Distinct());
                };
                // touch takes x, y and seconds, or start x and y, end x and y, and seconds. A 0.2
                // s touch at x 300 is a left tap, and 1.5 s at x 1500 is a right long tap.
                Assert.Equal("Down,DownLeft,Tap,TapLeft,Up,UpLeft", run("touch 300 500 0.2"));
                Assert.Equal("Down,DownRight,LongTap,LongTapRight,Up,UpRight", run("touch 1500 500 1.5"));
                // A drag from x 1500 to x 300 is a left swipe whose Up lands on the left half
                // where it ended; a drag from y 100 to y 900 is an up swipe.
                Assert.Equal("Down,DownRight,Move,SwipeLeft,Up,UpLeft", run("touch 1500 500 300 560 0.3"));
                Assert.Equal("Down,DownLeft,Move,SwipeUp,Up,UpLeft", run("touch 300 100 310 900 0.3"));

                // A 4-by-4 collider on layer 5 in front of a camera, with that layer and camera
                // registered, makes the centre touch land on the UI and raise nothing, while a
                // touch near the corner still raises gestures.
                var cam = new GameObject("UICamera", typeof(Camera));
                var button = new GameObject("Button", typeof(BoxCollider));
                button.layer = 5;
                button.transform.position = new Vector3(0, 0, 10);
                button.GetComponent<BoxCollider>().size = new Vector3(4, 4, 1);
                touch.nguiCompatible = true;
                touch.nGUILayers = 1 << 5;
                touch.nGUICameras.Add(cam.GetComponent<Camera>());
                Assert.Equal("", run("touch 960 540 0.2"));
                Assert.Equal("Down,DownLeft,Tap,TapLeft,Up,UpLeft", run("touch 100 100 0.2"));
                // While input events are disabled no gesture is raised; they are switched back on
                // before the test ends.
                RuntimeGlobalValue_C.DisableInputEvent(true);
                Assert.Equal("", run("touch 100 100 0.2"));
                RuntimeGlobalValue_C.DisableInputEvent(false);
            }
            finally
            {
                XTTouch.On_Touch -= handler;
            }
        }

        [Fact]
        public void PathFindingWalksThePawnToTheEndOfItsPathAndResumes()
        {
            var ground = new GameObject("Ground", typeof(BoxCollider));
            // A 100-unit box with its top face at y 0 gives the character controller ground to
            // stand on.
            ground.GetComponent<BoxCollider>().size = new Vector3(100, 1, 100);
            ground.transform.position = new Vector3(0, -0.5f, 0);
            var girl = new GameObject("Girl", typeof(CharacterController), typeof(PawnSimple), typeof(PathFinding));
            girl.transform.position = new Vector3(0, 1.1f, 0);
            var pawn = girl.GetComponent<PawnSimple>();
            var path = girl.GetComponent<PathFinding>();
            Engine.Step();
            // At 3 units a second, half a second of walking gives the z of about 1.5 that is
            // checked after the pause.
            pawn.moveSpeed = 3;
            path.PathFind(new Vector3(0, 1, 3));
            Engine.Run(0.5f);
            // CancelPathFind(false) followed by Stop pauses the walk but keeps the path, so
            // ResumePath continues on to z 3.
            path.CancelPathFind(false);
            pawn.Stop();
            Engine.Run(0.5f);
            Assert.InRange(girl.transform.position.z, 1.3f, 1.7f);
            pawn.moveSpeed = 3;
            path.ResumePath();
            Engine.Run(1.5f);
            // On arrival pathfinding ends and moveSpeed reads zero.
            Assert.False(path.pathfinding);
            Assert.InRange(girl.transform.position.z, 2.9f, 3.05f);
            Assert.Equal(0f, pawn.moveSpeed);
            // A new path back to z 1 is walked within a second.
            path.PathFind(new Vector3(0, 1, 1));
            Engine.Run(1);
            Assert.False(path.pathfinding);
            Assert.InRange(girl.transform.position.z, 0.95f, 1.1f);
            path.PathFind(new Vector3(0, 1, 3));
            // The default CancelPathFind drops the path, so ResumePath has nothing to continue.
            path.CancelPathFind();
            path.ResumePath();
            Assert.False(path.pathfinding);
        }

        [Fact]
        public void MotionPartsMoveAlongTheirPathsAndCallBack()
        {
            var mover = new GameObject("Mover");
            mover.transform.position = new Vector3(1, 0, 0);
            var pathMove = mover.AddComponent<PathMove_T>();
            int ended = 0;
            // Move points are offsets from where the mover starts: from (1, 0, 0), a 1 s path from
            // zero to (0, 0, 4) is at (1, 0, 2) after half a second, facing +z.
            var m = new IIParam_Move { costTime = 1 };
            m.points.AddRange(new[] { Vector3.zero, new Vector3(0, 0, 4) });
            pathMove.Move(m, false, () => ended++);
            Engine.Run(0.5f);
            Near(new Vector3(1, 0, 2), mover.transform.position, 0.1f);
            Near(Vector3.forward, mover.transform.forward);
            Engine.Run(0.6f);
            Near(new Vector3(1, 0, 4), mover.transform.position);
            // The callback fires once at the end, and the component then removes itself.
            Assert.Equal(1, ended);
            Assert.True(pathMove == null);
            mover.transform.eulerAngles = new Vector3(0, 90, 0);
            // A fresh PathMove_T with no move keeps the object's facing, here turned 90 degrees
            // towards +x.
            mover.AddComponent<PathMove_T>();
            Engine.Step();
            Near(Vector3.right, mover.transform.forward);

            var looper = new GameObject("Looper").AddComponent<PathMove_T>();
            // In ping-pong mode the same 1 s path is on its way back at 1.5 s, halfway at z 2 and
            // facing -z, and the end callback has not run.
            m.moveMode = IIParam_Move.MoveModel.Pingpong;
            looper.Move(m, false, () => ended++);
            Engine.Run(1.5f);
            Near(new Vector3(0, 0, 2), looper.transform.position, 0.1f);
            Near(Vector3.back, looper.transform.forward);
            Assert.Equal(1, ended);

            var a = new GameObject("A").transform;
            var b = new GameObject("B").transform;
            b.position = new Vector3(4, 0, 0);
            var track = new GameObject("Track").AddComponent<TrackPathControl>();
            // MoveByTime goes from a to b in 1 s; moving b halfway through retargets it, so it
            // ends at b's new place, calls back and destroys itself.
            track.MoveByTime(1, new List<Transform> { a, b }, () => ended++);
            Engine.Run(0.5f);
            Near(new Vector3(2, 0, 0), track.transform.position, 0.1f);
            b.position = new Vector3(0, 0, 8);
            Engine.Run(0.6f);
            Near(new Vector3(0, 0, 8), track.gameObject.transform.position);
            Assert.Equal(2, ended);
            Assert.True(track == null);

            var target = new GameObject("Target").transform;
            target.position = new Vector3(0, 0, 2);
            var chase = new GameObject("Chaser").AddComponent<TrackTargetControl>();
            var chaser = chase.gameObject;
            // At 4 units a second the chaser is 1 unit along after 0.25 s, follows the target when
            // it moves to z 4, and calls back on arrival.
            chase.MoveBySpeed(target, 4, new List<Vector3> { Vector3.zero, Vector3.zero }, () => ended++);
            Engine.Run(0.25f);
            Near(new Vector3(0, 0, 1), chaser.transform.position, 0.1f);
            target.position = new Vector3(0, 0, 4);
            Engine.Run(0.8f);
            Near(new Vector3(0, 0, 4), chaser.transform.position);
            Assert.Equal(3, ended);
            chaser = new GameObject("Chaser");
            chaser.AddComponent<TrackTargetControl>().MoveBySpeed(target, 4, new List<Vector3> { Vector3.zero, Vector3.zero }, () => ended++);
            Engine.Run(0.25f);
            // With the target destroyed halfway, the chaser still goes on to (0, 0, 4), where the
            // target last was, and calls back.
            UnityEngine.Object.Destroy(target.gameObject);
            Engine.Run(1);
            Near(new Vector3(0, 0, 4), chaser.transform.position);
            Assert.Equal(4, ended);

            var spin = new GameObject("Spin").AddComponent<SelfRotate>();
            // After 1.1 s the spin has reached 90 degrees of yaw, compared to two decimal places.
            spin.Rotate(0.5f, 30);
            Engine.Run(1.1f);
            Assert.Equal(90f, spin.transform.eulerAngles.y, 2);
        }

        [Fact]
        public void TheGirlsClipFreezesWhereItIsAndGetsItsFootEventsOnce()
        {
            RuntimeGlobalValue.CurrentLevelName = "Level-2-1";
            var girl = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Player/Girl"));
            var anim = girl.AddComponent<AnimationController>();
            anim.PlayAnimation("Idel");
            Engine.Run(1.5f);
            // Freeze holds the clip at the time it has played to, 1.5 s, compared to one decimal
            // place.
            anim.Freeze("Idel");
            Assert.Equal(1.5f, anim.CurrrentTime("Idel"), 1);
            girl.AddComponent<FootEffectControl>();
            Engine.Step();
            UnityEngine.Object.Destroy(girl);
            // Even though the first girl already ran a foot effect control, the second girl's Go
            // clip ends up with exactly two events after its own control starts.
            var next = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Player/Girl"));
            next.AddComponent<FootEffectControl>();
            Engine.Step();
            Assert.Equal(2, next.GetComponent<Animation>().GetClip("Go").events.Length);
        }

        static Material Mat(Component c)
        {
            return c.GetComponentInChildren<Renderer>().material;
        }

        [Fact]
        public void ArtPartsAnimateTheirMaterials()
        {
            var uv = new GameObject("UV", typeof(MeshRenderer)).AddComponent<Art_UVControl>();
            uv.tilingX_Texture0 = 3;
            var water = new GameObject("Water", typeof(MeshRenderer)).AddComponent<Art_WaterBaseUVControl>();
            water.tilingX = 2;
            water.tilingY_Texture0 = 4;
            var fire = new GameObject("Fire", typeof(MeshRenderer)).AddComponent<Art_UVMove>();
            fire.scrollSpeedY = 0.5f;
            var sheet = new GameObject("Sheet", typeof(MeshRenderer)).AddComponent<Art_UVSprite>();
            // A sheet of 2 rows and 4 columns scales the texture to (0.25, 0.5) and starts at
            // offset (0, 0.5), the first column of the upper row.
            sheet.Row = 2;
            sheet.Col = 4;
            sheet.SetTextureScale = true;
            var foot = new GameObject("Foot");
            new GameObject("Mesh", typeof(MeshRenderer)).transform.parent = foot.transform;
            var footEffect = foot.AddComponent<FootEffect>();
            Engine.Step();
            Assert.Equal(new Vector2(0.25f, 0.5f), Mat(sheet).mainTextureScale);
            Assert.Equal(new Vector2(0, 0.5f), Mat(sheet).mainTextureOffset);
            footEffect.StartEffect(1.6f);
            // Trigger fades the sheet in: alpha is part-way after 0.1 s and near one by 0.6 s,
            // when the offset has moved one column, to 0.25.
            sheet.Trigger();
            Engine.Run(0.1f);
            Assert.InRange(Mat(sheet).color.a, 0.3f, 0.7f);
            Engine.Run(0.5f);
            Assert.Equal(new Vector2(0.25f, 0.5f), Mat(sheet).mainTextureOffset);
            Assert.InRange(Mat(sheet).color.a, 0.9f, 1f);
            Assert.Equal(5f, Mat(foot.transform).GetFloat("_Frame"));
            Engine.Run(1.4f);
            Assert.Equal(15f, Mat(foot.transform).GetFloat("_Frame"));
            // ReStart puts the offset back on the first cell.
            sheet.ReStart();
            Assert.Equal(new Vector2(0, 0.5f), Mat(sheet).mainTextureOffset);

            // Time.time is read after all the runs; the scrolling parts move their offsets by 0.2
            // per unit of time, and the fire by its 0.5 speed.
            float expected = 0.2f * Time.time;
            Assert.Equal(expected, Mat(uv).GetTextureOffset("_MainTex").x, 2);
            Assert.Equal(expected, Mat(uv).GetTextureOffset("_Texture0").y, 2);
            // The tiling fields set texture scales: 3 on x of _Texture0, 2 on x of the water's
            // main texture and 4 on y of its _Texture0.
            Assert.Equal(new Vector2(3, 1), Mat(uv).GetTextureScale("_Texture0"));
            Assert.Equal(new Vector2(2, 1), Mat(water).GetTextureScale("_MainTex"));
            Assert.Equal(new Vector2(1, 4), Mat(water).GetTextureScale("_Texture0"));
            Assert.Equal(expected, Mat(water).GetTextureOffset("_BumpMap").x, 2);
            Assert.Equal(Time.time * 0.5f, Mat(fire).mainTextureOffset.y, 3);
            // Pressing A leaves the sheet on its first cell.
            Engine.Execute("key A");
            Assert.Equal(new Vector2(0, 0.5f), Mat(sheet).mainTextureOffset);
        }

        /// <summary>
        /// Cuts the screen description from the window's indented name up to the camera line, so
        /// any windows listed after it are included as well; a window that is not open gives an
        /// empty string.
        /// </summary>
        static string Window(string name)
        {
            string screen = Screen.Describe();
            int i = screen.IndexOf("  " + name + "\n");
            return i < 0 ? "" : screen.Substring(i, screen.IndexOf("\ncamera:") - i);
        }

        [Fact]
        public void WindowsShowTheirViews()
        {
            var root = new GameObject("UIRootAnchor", typeof(UIRoot));
            root.layer = 5;
            string picked = null;
            // The callback receives the pressed button and closes the box itself.
            UI_MessageBox.Show("存档已损坏", UI_MessageBox.MessageButton.OK | UI_MessageBox.MessageButton.Cancel, b =>
            {
                picked = b.ToString();
                UI_MessageBox.Close();
            });
            Engine.Step();
            Assert.Contains("UI_MessageBox\n    \"存档已损坏\"\n    \"确定\"\n    \"取消\"\n    buttons: OK, Cancel", Window("UI_MessageBox"));
            // In a box with OK and Cancel, Back does not call the callback.
            Engine.Execute("click Back");
            Assert.Null(picked);
            Engine.Execute("click Cancel");
            Assert.Equal("Cancel", picked);
            Assert.Equal("", Window("UI_MessageBox"));
            // With no buttons the box shows Back and closes on its own between 2.9 and 3.1 s.
            UI_MessageBox.Show("请稍候", UI_MessageBox.MessageButton.None);
            Engine.Run(2.9f);
            Assert.Contains("\"请稍候\"\n    buttons: Back", Window("UI_MessageBox"));
            Engine.Run(0.2f);
            Assert.Equal("", Window("UI_MessageBox"));
            // Show with text alone gives an OK button that closes the box.
            UI_MessageBox.Show("完成");
            Engine.Execute("click OK");
            Assert.Equal("", Window("UI_MessageBox"));

            var target = new GameObject("Target").transform;
            target.parent = root.transform;
            target.localPosition = new Vector3(300, -200, 0);
            // The bubble for a target at (300, -200) under the UI root puts its label at (175,
            // -150) and is gone after its 0.4 s.
            UI_ChatBubbles.ShowText("你好", target, 0.4f);
            Engine.Run(0.2f);
            Assert.Contains("\"你好\"", Window("UI_ChatBubbles"));
            Near(new Vector3(175, -150, 0), UnityEngine.Object.FindObjectsOfType<UILabel>().Single(l => l.text == "你好").transform.localPosition);
            Engine.Run(0.5f);
            Assert.DoesNotContain("你好", Window("UI_ChatBubbles"));

            MBSingleton<UIManager>.Instance.ShowUI<UI_Mask_SDK>();
            Engine.Step();
            Assert.NotEqual("", Window("UI_Mask_SDK"));
            MBSingleton<UIManager>.Instance.CloseUI<UI_Mask_SDK>();

            // Moving the root checks that the page lays out its three items in local space, 100
            // units apart.
            root.transform.position = new Vector3(10, 0, 0);
            var page = MBSingleton<UIManager>.Instance.ShowUI<UI_TestPage>();
            Engine.Step();
            Assert.Contains("buttons: CloseButton, LevelItem, LevelItem, LevelItem", Window("UI_TestPage"));
            var items = page.transform.Find("Items");
            Assert.Equal(new[] { 0f, 100f, 200f }, Enumerable.Range(0, items.childCount).Select(i => items.GetChild(i).localPosition.x));
            // Clicking an item closes the page.
            Engine.Execute("click LevelItem");
            Assert.Equal("", Window("UI_TestPage"));
        }

        [Fact]
        public void LocalizationLoadsAgainAndKeepsItsPackWhenAnotherIsMissing()
        {
            // A second Load still resolves the key, and switching to a language without a pack
            // keeps the loaded text.
            UI_Localization.Load();
            UI_Localization.Load();
            Assert.Equal("章节", UI_Localization.GetLocalText("#Chapter"));
            UI_Localization.CurrentLanguage = "English";
            Assert.Equal("章节", UI_Localization.GetLocalText("#Chapter"));
        }

        [Fact]
        public void FollowCameraHorizontalFollowsInFogWithLensDropsAndRestoresTheScene()
        {
            var girl = new GameObject("Girl").transform;
            var cam = new GameObject("Main3DCamera", typeof(Camera)).GetComponent<Camera>();
            cam.fieldOfView = 45;
            // The camera is inactive while the component is added, so the component's startup
            // waits for SetActive, after inputParam is set.
            cam.gameObject.SetActive(false);
            var follow = cam.gameObject.AddComponent<FollowCamera_Horizontal>();
            follow.inputParam = new FollowCameraBase.CameraParam { lookAtTarget = girl, initPos = new Vector3(0, 2, -6), initRot = new Vector3(0, 1, 0) };
            // Fog is saved so the test can check that destroying the follow restores it.
            bool fog = RenderSettings.fog;
            cam.gameObject.SetActive(true);
            Assert.True(RenderSettings.fog);
            girl.position = new Vector3(5, 0, 0);
            Engine.Run(0.5f);
            // After 0.5 s the camera sits at the girl plus initPos, (5, 2, -6), looking along (0,
            // -1, 6), towards (5, 1, 0), one unit above the girl.
            Near(new Vector3(5, 2, -6), cam.transform.position);
            Near(new Vector3(0, -1, 6).normalized, cam.transform.forward);
            Assert.Equal(60f, cam.fieldOfView);
            // Turbo mode widens the view from 60 to 80 and, within 240 frames, adds lens-drop
            // objects named jingtoushuidi_ under the camera.
            follow.targetTurboMode = true;
            bool drops = false;
            for (int i = 0; i < 240; i++)
            {
                Engine.Step();
                drops |= cam.GetComponentsInChildren<Transform>().Any(t => t.name.StartsWith("jingtoushuidi_"));
            }
            Assert.True(drops);
            Assert.Equal(80f, cam.fieldOfView);
            // Destroying the follow puts back the scene's fog and the 45-degree view, and removes
            // its lookAt object.
            UnityEngine.Object.Destroy(follow);
            Engine.Step();
            Assert.Equal(fog, RenderSettings.fog);
            Assert.Equal(45f, cam.fieldOfView);
            Assert.Null(GameObject.Find("lookAt"));
        }

        [Fact]
        public void HelpersCountFramesPlaceTheGirlUIAndApplyTheQualityLevel()
        {
            var fps = new GameObject("FPS").AddComponent<FramesPerSecond>();
            Engine.Run(1.1f);
            // The counter keeps its text in a private field, read here by reflection; 1.1 s of
            // frames gives 59 or 60.
            Assert.InRange(int.Parse((string)typeof(FramesPerSecond).GetField("fps", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(fps)), 59, 60);

            var girlUI = new GameObject("Girl").AddComponent<GirlUIPosUpdate>();
            int width = Screen.width, height = Screen.height;
            try
            {
                // The screen size is set for one step and restored in finally; the expected x is
                // the one for a 960 by 720 screen.
                Screen.width = 960;
                Screen.height = 720;
                Engine.Step();
                Assert.Equal(-277.5f + 320 * 61f / 465f, girlUI.transform.localPosition.x, 3);
            }
            finally
            {
                Screen.width = width;
                Screen.height = height;
            }

            object heard = null;
            SingleEvent<int>.EventHandler handler = (id, p) => heard = p;
            // Event id -3 is raised by the quality setter with the new level; the handler is
            // removed in finally.
            UIManager.Event.Subscribe(-3, handler);
            try
            {
                // High gives 3 pixel lights, full-size textures and four-bone skinning; Low gives
                // no pixel lights, quarter-size textures and one bone.
                RuntimeGlobalValue_C.QALevel = RuntimeGlobalValue_C.QualityLevel.High;
                Assert.Equal(RuntimeGlobalValue_C.QualityLevel.High, RuntimeGlobalValue_C.QALevel);
                Assert.Equal(RuntimeGlobalValue_C.QualityLevel.High, heard);
                Assert.Equal((3, 0, BlendWeights.FourBones), (QualitySettings.pixelLightCount, QualitySettings.masterTextureLimit, QualitySettings.blendWeights));
                RuntimeGlobalValue_C.QALevel = RuntimeGlobalValue_C.QualityLevel.Low;
                Assert.Equal((0, 2, BlendWeights.OneBone), (QualitySettings.pixelLightCount, QualitySettings.masterTextureLimit, QualitySettings.blendWeights));
            }
            finally
            {
                UIManager.Event.Unsubscribe(-3, handler);
                // Deleting the saved QualityLevel key keeps the level chosen here from carrying
                // into later runs.
                SaveDataHelper.DeleteKey("QualityLevel");
            }
        }
    }
}
