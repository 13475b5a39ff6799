/*
 * Plays scripted story timelines for a level, loaded from Resources by replacing "Level" in the
 * level name with "Story". Init must run once per level before Trigger, because it stores the
 * asset and the name that Trigger and the position polling read. A story already marked seen in
 * save data is skipped, and an optional "NoStory" asset plays in its place. A position-triggered
 * story is armed by moving this object onto the asset's trigger box and polling the player's
 * position until the player enters it. Trigger runs the timeline behind a black screen and calls
 * the caller back when it is done.
 */
using System;
using UnityEngine;
using renbezo.storymaker;
using renbezo.levelmaker;

namespace cytazo.indiegame
{
    public class StoryManager : MBSingleton<StoryManager>
    {
        SMAssets smAsset;
        string storyName;

        public void Init(string levelName)
        {
            // Stops any polling left from the previous level before this one is armed.
            CancelInvoke("OnCheckPos");

            // "Level-3-2" becomes "Story-3-2", which is both the Resources path and the save key
            // that marks the story as seen.
            storyName = levelName.Replace("Level", "Story");
            smAsset = Resources.Load<SMAssets>(storyName);

            if (smAsset == null)
            {
                return;
            }

            if (SaveDataHelper.GetBool(storyName, false))
            {
                string noStoryName = levelName.Replace("Level", "NoStory");
                var noStoryAsset = Resources.Load<SMAssets>(noStoryName);

                if (noStoryAsset == null)
                {
                    return;
                }

                // Reuses one SMTimeLine on this object and adds it only the first time.
                var timeLine = NGUITools.AddMissingComponent<SMTimeLine>(this.gameObject);
                timeLine.Run(noStoryAsset, () =>
                {

                });
            }
            else if (smAsset.triggerType == TriggerType.Position)
            {
                // The manager's own transform becomes the trigger volume, so CheckInTriggerBox can
                // test positions in its local space.
                transform.localPosition = smAsset.triggerPos;
                transform.localEulerAngles = smAsset.triggerEuler;
                transform.localScale = smAsset.triggerSize;

                // Polls every 0.2 seconds, starting after a 1 second delay.
                InvokeRepeating("OnCheckPos", 1f, 0.2f);
            }
        }

        void OnCheckPos()
        {
            if (RuntimeGlobalValue_C.CharacterBaseNodeObj == null || smAsset == null)
            {
                return;
            }

            var pos = RuntimeGlobalValue_C.CharacterBaseNodeObj.transform.position;
            if (CheckInTriggerBox(pos))
            {
                // Polling stops first so the story cannot fire twice; the player is hidden and
                // halted, and the interactables are hidden, while it plays.
                CancelInvoke("OnCheckPos");

                MBSingleton<UIManager>.Instance.CloseUI<UI_Main>(false);

                if (AssetPoolingBase<PlayerAssetManager>.Instance.LocalPlayerObj != null)
                {
                    var pb = AssetPoolingBase<PlayerAssetManager>.Instance.GetLocalPlayer<PlayerBehaviour>();
                    pb.gameObject.SetActive(false);
                    pb.PawnContorl.Stop();
                }
                ScenceInteractObjectManager.Instance.SetVisible(false);

                Trigger(TriggerType.Position, () =>
                {
                    // When the story leads on, the gaming state is re-entered with a Start param
                    // for the next level; otherwise the hidden UI, player and interactables are
                    // brought back.
                    if (smAsset.GotoNextLevel)
                    {
                        string nextLevel = LevelManager.GetNextLevel();
                        GameFlow.Instance.SwicthTo(UIData.GamingId, GameParam.GetParam(GameParam.EEnterType.Start, nextLevel));
                    }
                    else
                    {
                        MBSingleton<UIManager>.Instance.ShowUI<UI_Main>();

                        if (AssetPoolingBase<PlayerAssetManager>.Instance.LocalPlayerObj != null)
                        {
                            var pb = AssetPoolingBase<PlayerAssetManager>.Instance.GetLocalPlayer<PlayerBehaviour>();
                            pb.gameObject.SetActive(true);
                            pb.PawnContorl.Stop();
                        }

                        ScenceInteractObjectManager.Instance.SetVisible(true);
                    }
                });

            }
        }

        bool CheckInTriggerBox(Vector3 pos)
        {
            // In local space, each axis must lie strictly inside plus or minus triggerSize: with a
            // size of (1,1,1), the point (0.5,0,-0.9) is inside but (1,0,0) is not.
            pos = transform.InverseTransformPoint(pos);

            if (pos.x < smAsset.triggerSize.x && pos.x > -smAsset.triggerSize.x && pos.y < smAsset.triggerSize.y && pos.y > -smAsset.triggerSize.y && pos.z < smAsset.triggerSize.z && pos.z > -smAsset.triggerSize.z)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void Trigger(TriggerType triggerType, Action onComplete = null)
        {
            // The no-asset case and the already-seen case both call back at once, so callers need
            // no separate path for levels without a story.
            if (smAsset == null || smAsset.triggerType != triggerType)
            {
                //无故事，执行回调
                onComplete?.Invoke();
                return;
            }

            if (SaveDataHelper.GetBool(storyName, false))
            {
                //看过故事，执行回调
                onComplete?.Invoke();
                return;
            }

            MBSingleton<UIManager>.Instance.ShowUI<UI_BlackScreen>(true);
            var timeLine = NGUITools.AddMissingComponent<SMTimeLine>(this.gameObject);
            // The story is marked seen only once the timeline completes; a level-end story, or one
            // that goes to the next level, calls back from the timer below instead.
            timeLine.Run(smAsset, () =>
            {
                SaveDataHelper.SetBool(storyName, true);

                if (smAsset.triggerType != TriggerType.LevelEnd && !smAsset.GotoNextLevel)
                {
                    MBSingleton<UIManager>.Instance.ShowUI<UI_BlackScreen>(true);
                    onComplete?.Invoke();

                }
            });

            // Level-ending stories report completion to the SDK and call back on timers instead.
            // With totalTime 10 and blackScreenTime 1, UI_BlackScreen is shown with false at 9
            // seconds and onComplete runs at 10.
            if (smAsset.triggerType == TriggerType.LevelEnd || smAsset.GotoNextLevel)
            {
                ISDK.Instance.FinishLevel(RuntimeGlobalValue.CurrentLevelName);

                MBSingleton<CustomerUpdateMono>.Instance.SetTimer(timeLine.totalTime - Singleton<GameSetting>.Instance.blackScreenTime, () =>
                {
                    MBSingleton<UIManager>.Instance.ShowUI<UI_BlackScreen>(false);
                    MBSingleton<CustomerUpdateMono>.Instance.SetTimer(Singleton<GameSetting>.Instance.blackScreenTime, () =>
                    {
                        onComplete?.Invoke();
                    }, false);
                }, false);
            }
        }

        /// <summary>
        /// Draws the position trigger in the editor as a green wire cube in this object's space.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (smAsset == null)
            {
                return;
            }

            if (smAsset.triggerType == TriggerType.Position)
            {
                Gizmos.color = Color.green;
                Gizmos.matrix = transform.localToWorldMatrix;
                Gizmos.DrawWireCube(Vector3.zero, transform.localScale);
            }
        }
    }
}
