/*
 * Ends a level when the player reaches this point. Begin clears the static IsClear flag. A
 * PlayerBehaviour that enters sets the flag and runs OnClear, which disables the player's
 * interaction receiver, stops movement, plays the idle animation and closes the main UI. In
 * horizontal mode the camera stops following and the next level loads after one second. Otherwise
 * a chain of speed-based tweens walks the player out, and a three-second timer then fires the
 * LevelEnd story trigger before the finished level is reported and the game state switches.
 */
using DG.Tweening;
using cytazo.indiegame;
using System.Collections;
using UnityEngine;
using renbezo.storymaker;

namespace renbezo.levelmaker
{
    public class EndPoint_Control : SIIControlBase
    {
        /// <summary>
        /// Static, so every end point shares one value and it can be read without an instance; the
        /// most recent Begin resets it.
        /// </summary>
        public static bool IsClear { get; set; }

        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);
            IsClear = false;
        }

        public override void End()
        {
            base.End();
            // Each step of the chain is created in the previous step's OnComplete and overwrites
            // curTween. Killing the current tween does not run its OnComplete, so the remaining
            // steps never start.
            if (curTween != null)
            {
                curTween.Kill();
            }
        }

        Tweener curTween;
        public override void TriggerIn(UnitBehaviour ub)
        {
            base.TriggerIn(ub);
            if(ub is PlayerBehaviour)
            {
                IsClear = true;
                StartCoroutine("OnClear", ub as PlayerBehaviour);
            }
        }

        IEnumerator OnClear(PlayerBehaviour pb)
        {
            pb.GetComponent<ScenceInteractReceiver>().enabled = false;
            pb.PawnContorl.Stop();
            pb.AnimStats.CrossAnimation("Idel", WrapMode.Loop, 0, 0.5f);
            MBSingleton<UIManager>.Instance.CloseUI<UI_Main>();
            if (MoveParam.Mode == MoveParam.EControlMode.Horizontal)
            {
                RuntimeGlobalValue_C.FollowCamera.enableFollow = false;
                MBSingleton<CustomerUpdateMono>.Instance.SetTimer(1, () => {
                    string levelName = LevelManager.GetNextLevel();
                    GameFlow.Instance.SwicthTo((int)EGameState.Level, GameParam.GetParam(GameParam.EEnterType.Start, levelName));
                });
            }
            else
            {
                pb.AnimStats.CrossAnimation("Go", WrapMode.Loop, 0, 0.5f);
                // SetSpeedBased turns the GameSetting values into speeds, so turn and walk times
                // grow with angle and distance.
                Vector3 centerPos = transform.position + transform.right * 3;
                //转向
                curTween = pb.transform.DOLookAt(centerPos, Singleton<GameSetting>.Instance.playerTurnSpeed).SetEase(Ease.Linear).SetSpeedBased().OnComplete(()=> {
                    //move
                    curTween = pb.transform.DOMove(centerPos, Singleton<GameSetting>.Instance.playerWalkSpeed, false).SetEase(Ease.Linear).SetSpeedBased().OnComplete(() =>
                    {
                        //相机消失
                        RuntimeGlobalValue_C.FollowCamera.enableFollow = false;
                        // Example: with the end point at the origin and right along +X, the player
                        // first walks to (3,0,0) and then toward (18,0,0).
                        Vector3 endPos = centerPos + transform.right * 15;
                        //转向
                        curTween = pb.transform.DOLookAt(endPos, Singleton<GameSetting>.Instance.playerTurn2Speed).SetEase(Ease.Linear).SetSpeedBased().OnComplete(() => {
                            //move
                            curTween = pb.transform.DOMove(endPos, Singleton<GameSetting>.Instance.playerWalkSpeed, false).SetEase(Ease.Linear).SetSpeedBased().OnComplete(() =>
                            {
                            });
                            // The timer starts when the final walk begins, not when it ends, so
                            // LevelEnd fires three seconds after the last turn whatever the walk
                            // length.
                            MBSingleton<CustomerUpdateMono>.Instance.SetTimer(3, () =>
                            {
                                MBSingleton<StoryManager>.Instance.Trigger(TriggerType.LevelEnd, () =>
                                {
                                    //level3-6结束 到主界面
                                    //其它进入下一关
                                    ISDK.Instance.FinishLevel(RuntimeGlobalValue.CurrentLevelName);

                                    // On an exact name match this level shows UI_DemoEnd, whose
                                    // callback ignores its bool and returns to the main state;
                                    // every other level loads LevelManager.GetNextLevel().
                                    if (RuntimeGlobalValue.CurrentLevelName == "Level-3-6")
                                    {
                                        //到主界面
                                        System.Action<bool> ac = b => {

                                            GameFlow.Instance.SwicthTo((int)EGameState.Main, null);

                                        };
                                        MBSingleton<UIManager>.Instance.ShowUI<UI_DemoEnd>(ac);
                                    }
                                    else
                                    {
                                        string levelName = LevelManager.GetNextLevel();
                                        GameFlow.Instance.SwicthTo((int)EGameState.Level, GameParam.GetParam(GameParam.EEnterType.Start, levelName));
                                    }
                                });
                            });
                        });
                    });
                });
            }
            // The only yield comes after all the work has been started, so the tweens and timers
            // outlive the coroutine.
            yield return null;
        } 
    }
}
