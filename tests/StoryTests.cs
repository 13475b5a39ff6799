/*
 * Checks the story system in two ways. StoryTests drives whole game runs through GameRun scripts:
 * each run saves progress, clicks through the menu into a chapter and level, then waits, moves the
 * joystick and captures screens whose text the asserts search. StoryActionTests builds stories
 * from single actions, runs them on an SMTimeLine in the test process and advances the engine
 * clock with Engine.Run, so each check happens at a known time into the story. Most check times
 * fall just inside or just after an action's span.
 */
using System.Collections.Generic;
using renbezo.storymaker;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stories from the start: a level-begin story in Level-1-2 (then its NoStory variant),
    /// position stories in Level-1-3 and Level-2-5 (to the next level), a level-end story in
    /// Level-1-4.
    /// </summary>
    public class StoryTests
    {
        /// <summary>
        /// Returns the full text output of a run that starts the given level and then runs the
        /// script. All script times count from the level click.
        /// </summary>
        static string Play(int chapter, int level, string script)
        {
            using (var run = new GameRun())
            {
                // Progress is saved up to the wanted level before the menu is reached, so the
                // script can click straight into that chapter and level.
                run.SaveProgress(chapter, level);
                return run.Play(GameRun.ToMenu + "click ContinueBtn\nwait 1.2\nclick Chapter-" + chapter + "\nclick Level-" + level + "\n" + script);
            }
        }

        [Fact]
        public void LevelBeginStoryPlaysBeforeThePlayerAndLaterPlaysRunItsNoStory()
        {
            // The screens are taken about 3, 5, 7.5 and 13.5 seconds after the level click. The
            // fifth is taken after the menu restart, 1 + 4 seconds later.
            string[] screens = GameRun.Screens(Play(1, 2, "wait 3\nscreen\nwait 2\nscreen\nwait 2.5\nscreen\nwait 6\nscreen\nclick MenuBtn\nwait 1\nclick RestartBtn\nwait 4\nscreen\n"));
            Assert.Contains("\"你终于醒了。\"", screens[0]);
            // The camera sits at the stranger's position plus (-10, 11, 0), both here and at (-5,
            // 11, 3) against (5, 0, 3) in the third screen, so it keeps a fixed offset from the
            // stranger.
            Assert.Contains("camera: StoryCamera at (-6.0, 11.0, 1.5)", screens[0]);
            Assert.Contains("Stranger(Clone) at (4.0, 0.0, 1.5) [SMAnimationCtr] playing Wave", screens[0]);
            Assert.DoesNotContain("Girl", screens[0]);
            Assert.Contains("story_bell", screens[1]);
            Assert.Contains("\"跟着光走，别回头。\"", screens[2]);
            Assert.Contains("camera: StoryCamera at (-5.0, 11.0, 3.0)", screens[2]);
            Assert.Contains("Stranger(Clone) at (5.0, 0.0, 3.0)", screens[2]);
            Assert.Contains("UI_Main", screens[3]);
            Assert.Contains("Girl at (0.0, 0.0, 0.0)", screens[3]);
            Assert.Contains("camera: Main3DCamera", screens[3]);
            // Replayed, the kept stranger stands where the story left it, once, with no story.
            Assert.Contains("Girl at", screens[4]);
            Assert.Contains("Stranger(Clone) at (5.0, 0.0, 3.0)", screens[4]);
            // Splitting on the name gives two pieces only when "Stranger" occurs exactly once, so
            // the kept object is not created a second time.
            Assert.Equal(2, screens[4].Split("Stranger").Length);
            Assert.DoesNotContain("UI_Talk", screens[4]);
        }

        [Fact]
        public void PositionStoryHidesThePlayAndTheLevelGoesOn()
        {
            // After four seconds the joystick is pushed to walk the girl into the story's trigger.
            // The screens come 3 and 9 seconds after that.
            string[] screens = GameRun.Screens(Play(1, 3, "wait 4\njoystick 0 1 0.5\nwait 3\nscreen\nwait 6\nscreen\n"));
            Assert.Contains("\"这盏灯会一直为你亮着。\"", screens[0]);
            Assert.Contains("camera: StoryCamera at (-5.0, 11.0, -1.0)", screens[0]);
            Assert.Contains("Spark(Clone) at (5.0, 0.0, -2.0)", screens[0]);
            Assert.DoesNotContain("UI_Main", screens[0]);
            Assert.DoesNotContain("Girl", screens[0]);
            Assert.DoesNotContain("StartPoint", screens[0]);
            Assert.Contains("UI_Main", screens[1]);
            // Only the x coordinate is fixed here, so this checks that the girl walked on from the
            // start point without pinning her final place.
            Assert.Contains("Girl at (2.0", screens[1]);
            Assert.Contains("StartPoint", screens[1]);
            Assert.Contains("Spark(Clone)", screens[1]);
            Assert.DoesNotContain("Stranger", screens[1]);
        }

        [Fact]
        public void PositionStoryWithGotoNextLevelLoadsTheNextLevelOnce()
        {
            string output = Play(2, 5, "wait 4\njoystick 0 1 0.5\nwait 2\nscreen\nwait 8\nscreen\n");
            string[] screens = GameRun.Screens(output);
            Assert.Contains("\"闭上眼睛，我带你过去。\"", screens[0]);
            Assert.Contains("Girl at (0.0, 0.0, 0.0)", screens[1]);
            Assert.Contains("[Umeng] GA.StartLevel Level-3-1", output);
            // A next-level step that ran twice would start the level after Level-3-1 as well, so
            // its absence shows the load happened once.
            Assert.DoesNotContain("Level-3-2", output);
        }

        [Fact]
        public void LevelEndStoryPlaysAtTheEndPointBeforeTheNextLevel()
        {
            // The longer joystick push takes the girl to the end point. The screens then follow at
            // 4-second, 4-second and 6-second gaps.
            string output = Play(1, 4, "wait 4\njoystick 0 1 3\nwait 4\nscreen\nwait 4\nscreen\nwait 6\nscreen\n");
            string[] screens = GameRun.Screens(output);
            Assert.Contains("\"前面的路，要你自己走了。\"", screens[0]);
            Assert.Contains("Stranger(Clone) at (12.0, 0.0, 1.0)", screens[0]);
            // By the second screen the story has turned an object to this rotation and put a spark
            // where the stranger stood.
            Assert.Contains("rot (45.0, 120.0, 0.0)", screens[1]);
            Assert.Contains("Spark(Clone) at (12.0, 0.0, 1.0)", screens[1]);
            // The analytics line for the next level shows the level moved on only after the end
            // story.
            Assert.Contains("[Umeng] GA.StartLevel Level-1-5", output);
            Assert.Contains("camera: Main3DCamera", screens[2]);
            Assert.DoesNotContain("Stranger", screens[2]);
        }
    }

    /// <summary>
    /// Each story action, run on a timeline in the test process.
    /// </summary>
    [Collection("Engine")]
    public class StoryActionTests
    {
        readonly GameObject stranger;
        readonly GameObject spark;

        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts from a reset engine with
        /// both prefabs loaded. The Engine collection keeps these tests from running in parallel
        /// over that shared engine.
        /// </summary>
        public StoryActionTests()
        {
            Engine.Reset();
            stranger = Resources.Load<GameObject>("Story/Stranger");
            spark = Resources.Load<GameObject>("Story/Spark");
        }

        /// <summary>
        /// Wraps the actions in one SMAssets and runs it on a fresh "Story" object, so each call
        /// starts its own story at the current engine time.
        /// </summary>
        static void Play(params SMAction[] actions)
        {
            var asset = new SMAssets();
            asset.actionList.AddRange(actions);
            new GameObject("Story").AddComponent<SMTimeLine>().Run(asset);
        }

        /// <summary>
        /// Spawns the stranger playing Idle, at the origin unless told otherwise. Its duration also
        /// keeps the story alive that long, which the other actions' checks rely on.
        /// </summary>
        SABorn Born(float duration, Vector3 pos = default(Vector3))
        {
            return new SABorn { obj = stranger, pos = pos, anim = "Idle", duration = duration };
        }

        /// <summary>
        /// Throws if no stranger exists, so callers use it only while the story is still running.
        /// </summary>
        static bool Playing(string clip)
        {
            return GameObject.Find("Stranger(Clone)").GetComponent<Animation>().IsPlaying(clip);
        }

        /// <summary>
        /// Compares by straight-line distance, so Euler angles are compared as vectors and need a
        /// tolerance for the engine's float steps.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
        {
            Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void BornCreatesTheObjectWithItsAnimationAndTheStoryRemovesItUnlessKept()
        {
            Play(new SABorn { obj = stranger, pos = new Vector3(1, 0, 2), euler = new Vector3(0, 90, 0), anim = "Idle", duration = 1 },
                new SABorn { obj = spark, pos = new Vector3(3, 0, 0), dontDestroy = true, duration = 1 });
            Engine.Run(0.5f);
            Near(new Vector3(1, 0, 2), GameObject.Find("Stranger(Clone)").transform.position);
            Near(new Vector3(0, 90, 0), GameObject.Find("Stranger(Clone)").transform.eulerAngles);
            Assert.True(Playing("Idle"));
            // At 1.5 seconds both one-second spawns are over, so the story has ended: the plain
            // stranger is removed and the dontDestroy spark stays.
            Engine.Run(1f);
            Assert.Null(GameObject.Find("Stranger(Clone)"));
            Assert.NotNull(GameObject.Find("Spark(Clone)"));
        }

        [Fact]
        public void AnimationPlaysForItsTimeThenBackToTheDefaultUnlessLooped()
        {
            // Wave runs from 0.5 to 1.5 seconds and Walk from 2 to 2.5 seconds, the latter looped.
            // The checks at 1, 1.7 and 2.7 seconds fall inside Wave, after Wave and past Walk's
            // end.
            Play(Born(3), new SAAnimation { obj = stranger, anim = "Wave", startTime = 0.5f, duration = 1 },
                new SAAnimation { obj = stranger, anim = "Walk", startTime = 2, duration = 0.5f, loopType = SMLoopType.Loop });
            Engine.Run(1f);
            Assert.True(Playing("Wave"));
            Engine.Run(0.7f);
            Assert.True(Playing("Idle"));
            Engine.Run(1f);
            // At 2.7 seconds Walk is past its half-second span and still playing, because the loop
            // keeps it on instead of returning to Idle.
            Assert.True(Playing("Walk"));
        }

        [Fact]
        public void MoveWalksAlongThePointsWithItsAnimation()
        {
            Play(Born(3), new SAMove { obj = stranger, anim = "Walk", duration = 2, points = new List<Vector3> { new Vector3(2, 0, 0), new Vector3(2, 0, 2) } });
            // The path is 2 + 2 = 4 units long over 2 seconds. At 0.5 seconds a quarter of it, 1
            // unit, is covered, giving (1, 0, 0) from the spawn at the origin.
            Engine.Run(0.5f);
            Near(new Vector3(1, 0, 0), GameObject.Find("Stranger(Clone)").transform.position);
            Assert.True(Playing("Walk"));
            // At 2.1 seconds the move has ended at its last point and the animation has gone back
            // to Idle.
            Engine.Run(1.6f);
            Near(new Vector3(2, 0, 2), GameObject.Find("Stranger(Clone)").transform.position);
            Assert.True(Playing("Idle"));
        }

        [Fact]
        public void RotateTurnsTheObjectOverItsTime()
        {
            Play(Born(2), new SARotate { obj = stranger, anim = "Walk", euler = new Vector3(0, 90, 0), duration = 1 });
            Engine.Run(0.5f);
            // Halfway through the one-second turn the yaw is about half of 90 degrees.
            Assert.InRange(GameObject.Find("Stranger(Clone)").transform.eulerAngles.y, 40f, 50f);
            Engine.Run(0.6f);
            Near(new Vector3(0, 90, 0), GameObject.Find("Stranger(Clone)").transform.eulerAngles);
            Assert.True(Playing("Idle"));
        }

        [Fact]
        public void AudioStopsAtItsEndOrLoopsUntilTheStoryEnds()
        {
            AudioClip bell = Resources.Load<AudioClip>("Audio/effect/story_bell");
            // The first bell plays from 0 to 1 second and the looped one from 1.5 seconds. Born(5)
            // makes the story last 5 seconds.
            Play(new SAAudio { clip = bell, duration = 1 }, new SAAudio { clip = bell, startTime = 1.5f, duration = 1, loopType = SMLoopType.Loop }, Born(5));
            Engine.Run(0.5f);
            Assert.Contains("audio: story_bell", UnityEngine.Screen.Describe());
            Engine.Run(0.8f);
            Assert.DoesNotContain("audio: story_bell", UnityEngine.Screen.Describe());
            Engine.Run(3f);
            // At 4.3 seconds the looped bell is well past its one-second span and still plays.
            Assert.Contains("audio: story_bell", UnityEngine.Screen.Describe());
            Engine.Run(1f);
            // At 5.3 seconds the story has ended, and the looped bell stops with it.
            Assert.DoesNotContain("audio: story_bell", UnityEngine.Screen.Describe());
        }

        [Fact]
        public void TalkShowsTheLocalizedTextForItsTime()
        {
            new GameObject("UIRootAnchor", typeof(UIRoot));
            // The key is resolved to the same line the level 1-2 story shows first.
            Play(new SATalk { text = "#Story_1_2_1", duration = 1 });
            Engine.Run(0.5f);
            Assert.Contains("\"你终于醒了。\"", UnityEngine.Screen.Describe());
            Engine.Run(1f);
            // Past its one-second span the talk panel is gone.
            Assert.DoesNotContain("UI_Talk", UnityEngine.Screen.Describe());
        }

        [Fact]
        public void CameraFocusFollowsTheObjectOrStandsAtThePosition()
        {
            // Focus follows the stranger while it moves to (4, 0, 0) over the first second. From
            // 1.5 seconds focus is fixed at (0, 0, 5), and the story ends at 2 seconds with
            // Born(2).
            Play(Born(2), new SACameraFocus { cameraType = SACameraFocusType.Object, obj = stranger, duration = 0 },
                new SAMove { obj = stranger, duration = 1, points = new List<Vector3> { new Vector3(4, 0, 0) } },
                new SACameraFocus { cameraType = SACameraFocusType.Position, pos = new Vector3(0, 0, 5), startTime = 1.5f, duration = 0 });
            Engine.Run(0.5f);
            Assert.Equal("StoryCamera", Camera.main.name);
            // The rig follows in LateUpdate, a frame behind the tween.
            Near(GameObject.Find("Stranger(Clone)").transform.position, SMCameraCtr.Instance.transform.position, 0.2f);
            Engine.Run(1.2f);
            Near(new Vector3(0, 0, 5), SMCameraCtr.Instance.transform.position);
            Engine.Run(0.5f);
            // After the story ends at 2 seconds the story camera is no longer main, and this test
            // scene has no other main camera.
            Assert.Null(Camera.main);
        }

        [Fact]
        public void CameraMoveMovesTurnsAndSizesTheStoryCamera()
        {
            // The three camera changes all run from 0 to 1 second. Born(2) keeps the story running
            // past them.
            Play(new SACameraMove { cameraType = SACameraMoveType.Move, duration = 1, points = new List<Vector3> { new Vector3(4, 0, 0) } },
                new SACameraMove { cameraType = SACameraMoveType.Rotate, duration = 1, euler = new Vector3(0, 30, 0) },
                new SACameraMove { cameraType = SACameraMoveType.Size, duration = 1, size = 3 }, Born(2));
            Engine.Run(0.5f);
            // Halfway through, the rig is halfway from the origin to (4, 0, 0).
            Near(new Vector3(2, 0, 0), SMCameraCtr.Instance.transform.position);
            Engine.Run(0.6f);
            Near(new Vector3(4, 0, 0), SMCameraCtr.Instance.transform.position);
            Near(new Vector3(0, 30, 0), SMCameraCtr.Instance.transform.eulerAngles);
            // The last argument is a precision of 2 decimal places, not a tolerance.
            Assert.Equal(3f, SMCameraCtr.Camera.orthographicSize, 2);
        }

        [Fact]
        public void ParticleIsCreatedAtItsPlaceAndRemovedWithTheStoryUnlessKept()
        {
            // Both particles last one second, and only the second one is marked to outlive the
            // story.
            Play(new SAParticle { obj = spark, pos = new Vector3(1, 0, 1), duration = 1 },
                new SAParticle { obj = spark, pos = new Vector3(2, 0, 2), dontDestory = true, duration = 1 });
            Engine.Run(0.5f);
            var sparks = Object.FindObjectsOfType<ParticleSystem>();
            Assert.Equal(2, sparks.Length);
            Engine.Run(1f);
            sparks = Object.FindObjectsOfType<ParticleSystem>();
            // At 1.5 seconds the story is over: the unmarked particle is removed and the kept one
            // stays at (2, 0, 2).
            Assert.Single(sparks);
            Near(new Vector3(2, 0, 2), sparks[0].transform.position);
        }
    }
}
