/*
 * Checks enemies in two ways. EnemyTests plays levels in a game process from saved progress and
 * reads the state changes, analytics lines and screens it prints. EnemyRuleTests run the engine
 * inside the test process, in the Engine collection. Their constructor resets the engine,
 * settings, saves and the static level-clear flag, and places a girl far off. Each of those tests
 * spawns enemies with Spawn and moves the girl to drive the enemy's state.
 */
using System.Collections;
using cytazo.indiegame;
using renbezo.levelmaker;
using UnityEngine;
using Xunit;
using State = renbezo.levelmaker.Enemy_Control.EnemyState;

namespace Tests
{
    /// <summary>
    /// Enemies that patrol, hear, see, chase and eat; the area-attack and the invisible enemy; the
    /// player's death with UI_Lose.
    /// </summary>
    public class EnemyTests
    {
        /// <summary>
        /// The start from saved progress at that level, through the level map.
        /// </summary>
        static string[] PlayLevel(int chapter, int level, string script)
        {
            using (var run = new GameRun())
            {
                run.SaveProgress(chapter, level);
                string output = run.Play(GameRun.ToMenu + "click ContinueBtn\nwait 1.2\nclick Level-" + level + "\n" + script);
                Assert.Contains("[Umeng] GA.StartLevel Level-" + chapter + "-" + level, output);
                // Split gives the text before the first screen as s[0], so s[1] is the first
                // screen. This differs from GameRun.Screens, where index 0 is the first.
                return output.Split("=== screen");
            }
        }

        /// <summary>
        /// Matches an item line at two-space indent and returns it without the newline and indent,
        /// which is the +3. Passing "  Girl(Clone)" finds a child at four spaces instead.
        /// </summary>
        static string Line(string screen, string start)
        {
            int i = screen.IndexOf("\n  " + start + " at ");
            Assert.True(i >= 0, start + " not on the screen:\n" + screen);
            return screen.Substring(i + 3, screen.IndexOf('\n', i + 1) - i - 3);
        }

        [Fact]
        public void PatrollingEnemyEatsAStillPlayer_RestartBringsItBackOneColourUp_QuitGoesToTheMenu()
        {
            // Screens come at 2 s, 3 s, 8 s, 2 s after restart and after quit (s[1] to s[5]). The
            // enemy walks from z 9.x to 7.x and eats the still player. After restart it is back
            // near z 10 with the next colour.
            string[] s = PlayLevel(1, 5, "wait 2\nscreen\nwait 1\nscreen\nwait 5\nscreen\nclick RestartBtn\nwait 2\nscreen\nwait 8\nclick QuitBtn\nwait 2\nscreen\n");
            Assert.StartsWith("Enemy at (1.5, 0.0, 9.", Line(s[1], "Enemy"));
            Assert.StartsWith("Enemy at (1.5, 0.0, 7.", Line(s[2], "Enemy"));
            Assert.Contains("Enemy ChangeState From:Searching, To:FollowTarget", s[2]);
            Assert.Contains("Enemy ChangeState From:FollowTarget, To:EatTarget", s[2]);
            Assert.Contains("[Umeng] GA.FailLevel Level-1-5", s[2]);
            Assert.Contains("UI_Lose\n    \"你被吃掉了\"", s[3]);
            Assert.Contains("buttons: RestartBtn, QuitBtn\nblur: on", s[3]);
            Assert.Contains("playing Dead", Line(s[3], "  Girl(Clone)"));
            Assert.Contains("[Umeng] GA.StartLevel Level-1-5", s[3]);
            Assert.Contains("Xiaoguai_jichu at (1.5, 0.0, 10.", s[4]);
            Assert.Contains("material _Color RGBA(1.000, 0.784, 0.784, 1.000)", s[4]);
            Assert.Contains("UI_StartMenu", s[5]);
        }

        [Fact]
        public void DeathInLevel56LeadsOnToTheNextLevelInsteadOfLosing()
        {
            // In level 5-6 the eat starts Level-6-1 with no fail or lose. s[0] holds all 14 s of
            // output before the screen.
            string[] s = PlayLevel(5, 6, "wait 14\nscreen\n");
            Assert.Contains("To:EatTarget", s[0]);
            Assert.Contains("[Umeng] GA.StartLevel Level-6-1", s[0]);
            Assert.DoesNotContain("FailLevel", s[0]);
            Assert.DoesNotContain("UI_Lose", s[0] + s[1]);
            Assert.Contains("UI_Main", s[1]);
        }

        [Fact]
        public void AreaAttackFreezesThePlayerAndKillsTheEnemyInRange()
        {
            // s[1] is 4 s in, and s[2] is 3 s later. The attack kills the enemy and fails the
            // level, and the lose screen lists no enemy and no dead animation.
            string[] s = PlayLevel(2, 2, "wait 2\njoystick 0 0.3 1\nwait 2\nscreen\nwait 3\nscreen\n");
            Assert.Contains("To:AttackTarget", s[0]);
            Assert.Contains("Enemy_RangeAttack_Yuan(Clone) at", s[1]);
            Assert.Contains("audio: closer_chapter2, fanweigongji", s[1]);
            Assert.Contains("Enemy ChangeState From:Searching, To:Die", s[1]);
            Assert.Contains("[Umeng] GA.FailLevel Level-2-2", s[1]);
            Assert.Contains("UI_Lose", s[2]);
            Assert.DoesNotContain("\n  Enemy at", s[2]);
            Assert.DoesNotContain("playing Dead", s[2]);
        }

        [Fact]
        public void StandingEnemyHearsARunnerButNotAWalker_InvisibleEnemyStaysUnseen()
        {
            // After a joystick value of 0.3 no chase is logged, and after 1 it is. s[2] is the
            // second screen, where both parts of the invisible enemy are not drawn.
            string[] s = PlayLevel(1, 6, "wait 2\njoystick 0 0.3 0.2\nwait 0.3\nscreen\njoystick 0 1 0.2\nscreen\n");
            Assert.DoesNotContain("To:FollowTarget", s[0]);
            Assert.Contains("StandRotateControl", Line(s[1], "Enemy"));
            Assert.Contains("To:FollowTarget", s[1]);
            Assert.Contains("Xiaoguai_jichu at (3.0, 0.0, -9.0) layer ScenceInteract not drawn", s[2]);
            Assert.Contains("Xiaoguai_jichu_Eye at (3.0, 0.0, -9.0) layer ScenceInteract not drawn", s[2]);
        }
    }

    /// <summary>
    /// The enemy's rules, on an Enemy item set up as the level spawns it.
    /// </summary>
    [Collection("Engine")]
    public class EnemyRuleTests
    {
        /// <summary>
        /// On layer 9; setting layer 10 makes the enemy not see her.
        /// </summary>
        readonly GameObject girl;

        /// <summary>
        /// IsClear is static and another test sets it true, so it is reset here. The girl starts at
        /// z 30, out of any enemy's reach.
        /// </summary>
        public EnemyRuleTests()
        {
            Engine.Reset();
            GameSetting.Instance.Load();
            SaveDataHelper.Clear();
            RuntimeGlobalValue.CurrentLevelName = "Level-1-5";
            EndPoint_Control.IsClear = false;
            girl = new GameObject("Girl", typeof(CharacterController));
            girl.layer = 9;
            girl.transform.position = new Vector3(0, 0, 30);
        }

        /// <summary>
        /// Builds the item data a level would give an Enemy, with a box trigger. id becomes the key
        /// of the saved colour level, as "ECL_" plus id in the level's table.
        /// </summary>
        static Enemy_Control Spawn(string id = "1")
        {
            var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Interact/Enemy"));
            var item = new InteractItem { type = InteractItemType.Enemy, scale = Vector3.one, simpleData = "100", simpleData2 = "90", simpleData3 = id };
            var box = item.AddParam<IIParam_Collider>();
            box.colliderType = IIParam_Collider.ColliderType.Box;
            box.isTrigger = true;
            go.AddComponent<ScenceInteractItem>().InnerData = item;
            return go.GetComponent<Enemy_Control>();
        }

        /// <summary>
        /// Turned into Color32 so the colours compare exactly with the settings' enemy colours.
        /// </summary>
        static Color32 BodyColour(Enemy_Control enemy)
        {
            return enemy.transform.Find("Xiaoguai_jichu").GetComponent<Renderer>().material.color;
        }

        /// <summary>
        /// The girl behind at z -3 is not seen. A wall at z 1.5 between them, or the girl on layer
        /// 10, also keeps Searching. Without the wall, on layer 9, the enemy chases within 0.5 s,
        /// moving toward z 3.
        /// </summary>
        [Fact]
        public void SeesOnlyInItsFanWithNothingBetweenThenChases()
        {
            var enemy = Spawn();
            girl.transform.position = new Vector3(0, 0, -3);
            Engine.Run(1);
            Assert.Equal(State.Searching, enemy.state);
            var wall = new GameObject("Wall", typeof(BoxCollider));
            wall.transform.position = new Vector3(0, 0.5f, 1.5f);
            wall.GetComponent<BoxCollider>().size = new Vector3(2, 1, 0.2f);
            girl.transform.position = new Vector3(0.5f, 0, 3);
            Engine.Run(1);
            Assert.Equal(State.Searching, enemy.state);
            UnityEngine.Object.Destroy(wall);
            girl.layer = 10;
            Engine.Run(1);
            Assert.Equal(State.Searching, enemy.state);
            girl.layer = 9;
            Engine.Run(0.5f);
            Assert.Equal(State.FollowTarget, enemy.state);
            Assert.InRange(enemy.transform.position.z, 0.5f, 2.5f);
        }

        /// <summary>
        /// The girl leaves to z 30, and within 0.4 s the enemy looks about in place. It faces 269°,
        /// then 88° 4.3 s later. It is back at Searching 4 s on and home facing 0° after 3 s more.
        /// A cleared level ends a new chase within 0.4 s.
        /// </summary>
        [Fact]
        public void LosingThePlayerLooksAboutThenWalksHome_AClearedLevelEndsTheChase()
        {
            var enemy = Spawn();
            girl.transform.position = new Vector3(0, 0, 4);
            Engine.Run(0.5f);
            Assert.Equal(State.FollowTarget, enemy.state);
            girl.transform.position = new Vector3(0, 0, 30);
            Engine.Run(0.4f);
            Assert.Equal(State.FindTarget, enemy.state);
            Vector3 lost = enemy.transform.position;
            Engine.Run(2.5f);
            Assert.Equal(lost, enemy.transform.position);
            Assert.Equal(269, Mathf.RoundToInt(enemy.transform.eulerAngles.y));
            Engine.Run(4.3f);
            Assert.Equal(88, Mathf.RoundToInt(enemy.transform.eulerAngles.y));
            Engine.Run(4);
            Assert.Equal(State.Searching, enemy.state);
            Engine.Run(3);
            Assert.True(enemy.transform.position.magnitude <= 0.1f, "not home: " + enemy.transform.position);
            Assert.Equal(0, Mathf.RoundToInt(enemy.transform.eulerAngles.y) % 360);

            girl.transform.position = new Vector3(0, 0, 4);
            Engine.Run(0.4f);
            Assert.Equal(State.FollowTarget, enemy.state);
            EndPoint_Control.IsClear = true;
            Engine.Run(0.4f);
            Assert.Equal(State.Searching, enemy.state);
        }

        /// <summary>
        /// The first spawn has colour 1, and one level-up stores 2. Writing 4 into the returned
        /// table changes what the next Spawn reads, giving colour 4. Two more level-ups from 4
        /// store 5, not 6. An enemy spawned at 5 turns inactive with state None. Level 1-6's table
        /// stays empty.
        /// </summary>
        [Fact]
        public void ColourLevelRisesPerCatchUpToFiveAndAboveFourTheEnemyStaysHidden()
        {
            var enemy = Spawn("a");
            Assert.Equal(GameSetting.Instance.enemyColor1, BodyColour(enemy));
            var colour = enemy.GetComponent<EnemyColorCtr>();
            colour.ColorLevelUp("a");
            Hashtable saved = SaveDataHelper.GetTable("Level-1-5");
            Assert.Equal(2, saved["ECL_a"]);
            saved["ECL_a"] = 4;
            Assert.Equal(GameSetting.Instance.enemyColor4, BodyColour(Spawn("a")));
            colour.ColorLevelUp("a");
            colour.ColorLevelUp("a");
            Assert.Equal(5, saved["ECL_a"]);
            var hidden = Spawn("a");
            Engine.Run(1);
            Assert.False(hidden.gameObject.activeSelf);
            Assert.Equal(State.None, hidden.state);
            Assert.Empty(SaveDataHelper.GetTable("Level-1-6"));
        }
    }
}
