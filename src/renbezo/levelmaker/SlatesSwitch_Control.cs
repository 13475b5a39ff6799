/*
 * Runs a sequence puzzle made of floor plates. The level data lists plate ids in the order they
 * must be stepped on, and stars with the same ids flash in that order as a hint. One second after
 * Begin, InitSlates links each plate back to this switch, looks up the wall to open and an
 * optional centre plate, and starts the flashing loop. Plates report each press through
 * RecordStepId, and a full correct sequence flies the camera to the wall and switches it. Pressing
 * the switch itself replays the sequence by pressing every plate at once and clears the player's
 * progress.
 */
namespace renbezo.levelmaker
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using DG.Tweening;
    using cytazo.indiegame;

    public class SlatesSwitch_Control : SwitchBase_Control
    {
        /// <summary>
        /// Ids reported by plates, in press order; the whole list is compared against switchIds and
        /// is emptied by End and after a replay in OnSwitch.
        /// </summary>
        List<string> stepOnRecords = new List<string>();
        /// <summary>
        /// Filled in switchIds order, so flashing the stars in list order walks through the
        /// required sequence.
        /// </summary>
        List<Star_Control> stars = new List<Star_Control>();
        protected override InteractItemType[] Filter
        {
            get
            {
                return new InteractItemType[] { InteractItemType.StarSlates };
            }
        }
        /// <summary>
        /// Wall opened on success, found by the id in simpleData2; stays null when no Wall item has
        /// that id.
        /// </summary>
        ISwitchControl wall_Control;
        /// <summary>
        /// Plate the camera flies to during a replay, found by the id in simpleData3; when null,
        /// OnSwitch uses the first queued plate.
        /// </summary>
        ISwitchControl centerSlates;

        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);
            Invoke("InitSlates", 1);
        }

        public override void End()
        {
            base.End();
            // CancelInvoke covers an End that comes within the first second. The coroutine can be
            // stopped by name because InitSlates started it by name.
            CancelInvoke("InitSlates");
            StopCoroutine("OnFlashStars");
            stepOnRecords.Clear();
            stars.Clear();
        }

        void InitSlates()
        {
            var slatesList = GetSwitchControls();
            // Every control matched by switchIds and the StarSlates filter is cast to
            // StarSlates_Control and given this switch as the target for its reports.
            foreach (var item in slatesList)
            {
                (item as StarSlates_Control).slatesSwitch_Control = this;
            }

            var list = new List<string>
                {
                    ownerSII.InnerData.simpleData2
                };
            var temp = GetSwitchControls(list, new InteractItemType[] { InteractItemType.Wall });
            if (temp.Count > 0) wall_Control = temp.Peek();

            list = new List<string>
                {
                    ownerSII.InnerData.simpleData3
                };
            temp = GetSwitchControls(list, new InteractItemType[] { InteractItemType.StarSlates });
            if (temp.Count > 0) centerSlates = temp.Peek();

            // Stars of both types are gathered, then picked out in switchIds order.
            // Star_Control.id is compared as text, and an id with no matching star is left out.
            var starsList = MBSingleton<ScenceInteractObjectManager>.Instance.GetItemsByType(new InteractItemType[] { InteractItemType.Star, InteractItemType.Star2 })
                .Select(x => x.GetComponent<Star_Control>()).ToList();
            foreach (var id in switchIds)
            {
                var star = starsList.Find(x => x.id.ToString() == id);
                if (star != null)
                {
                    stars.Add(star);
                }
            }
            StartCoroutine("OnFlashStars");
        }

        private IEnumerator OnFlashStars()
        {
            // Loops until stopped: one star per second, then a four-second pause, so three stars
            // give a seven-second cycle. WaitForSeconds follows Time.timeScale, so the loop holds
            // while PauseAllEnemy has time stopped.
            while (true)
            {
                foreach (var item in stars)
                {
                    item.Flash();
                    yield return new WaitForSeconds(1);
                }
                yield return new WaitForSeconds(4);
            }
        }

        /// <summary>
        /// Called by a plate once its press animation finishes. Ids are joined with commas, so
        /// "1","23" and "12","3" stay apart.
        /// </summary>
        public void RecordStepId(string id)
        {
            stepOnRecords.Add(id);
            // Example: switchIds 3,1,2 and presses 3,1,2 give "3,1,2" on both sides. After a wrong
            // press, the joined string can no longer match until End or OnSwitch clears the list.
            var steppedIds = string.Join(",", stepOnRecords.ToArray());
            var expectedIds = string.Join(",", switchIds.ToArray());

            if (steppedIds == expectedIds)
            {
                Debug.Log("Open Door!");
                // Without a wall, a correct sequence only writes the log line.
                if (wall_Control != null)
                {
                    // The local player is stopped and set to standing, and the main UI is closed,
                    // before time is paused for the camera flight.
                    var pb = AssetPoolingBase<PlayerAssetManager>.Instance.GetLocalPlayer<PlayerBehaviour>();
                    pb.PawnContorl.Stop();
                    pb.SwicthTo((int)PlayerStates.Stand);

                    MBSingleton<UIManager>.Instance.CloseUI<UI_Main>();
                    PauseAllEnemy(true);

                    // A temporary object starts at the player's pose and becomes the follow
                    // camera's target, so moving it pans the camera.
                    camTarget = new GameObject("moveObj");
                    camTarget.transform.position = pb.transform.position;
                    camTarget.transform.rotation = pb.transform.rotation;
                    (RuntimeGlobalValue_C.FollowCamera as FollowCamera_Overlook).ChangeTarget(camTarget.transform);

                    // Speed-based at twice cameraMoveSpeed and set to ignore the time scale, which
                    // PauseAllEnemy has set to 0. On arrival the wall switches, the camera returns
                    // after two seconds, and the UI, camera target and time scale are restored.
                    curTween = camTarget.transform.DOMove(wall_Control.Transform.position, Singleton<GameSetting>.Instance.cameraMoveSpeed * 2)
                        .SetEase(Ease.Linear)
                        .SetSpeedBased()
                        .SetUpdate(true)
                        .OnComplete(delegate
                        {
                            AssetPoolingBase<AudioAssetManager>.Instance.Play(SoundType.GetEffect("qiangtikai",SoundType.SoundGender.None));
                            wall_Control.Switch();
                            curTween = camTarget.transform.DOMove(pb.transform.position, Singleton<GameSetting>.Instance.cameraMoveSpeed * 2)
                                .SetEase(Ease.Linear)
                                .SetDelay(2)
                                .SetSpeedBased()
                                .SetUpdate(true)
                                .OnComplete(delegate
                                {
                                    MBSingleton<UIManager>.Instance.ShowUI<UI_Main>();
                                    Destroy(camTarget);
                                    camTarget = null;
                                    (RuntimeGlobalValue_C.FollowCamera as FollowCamera_Overlook).ChangeTarget(pb.transform);
                                    PauseAllEnemy(false);
                                });
                        });
                }
            }
        }

        /// <summary>
        /// Replaces the base one-by-one tour. The camera makes a single trip to the centre plate,
        /// or to the first queued plate, and then every queued plate plays its press at once as a
        /// replay of the sequence.
        /// </summary>
        protected override void OnSwitch(Queue<ISwitchControl> queue, bool isFisrt)
        {
            if (queue.Count > 0)
            {
                // Peek leaves the queue whole for the loop that switches every plate.
                var target = centerSlates != null ? centerSlates : queue.Peek();

                // Waits switchTime (1.8 s) when isFisrt is true, otherwise 2 s.
                curTween = camTarget.transform.DOMove(target.Transform.position, Singleton<GameSetting>.Instance.cameraMoveSpeed)
                    .SetEase(Ease.Linear)
                    .SetSpeedBased()
                    .SetDelay(isFisrt ? switchTime : 2)
                    .SetUpdate(true)
                    .OnComplete(delegate
                    {
                        foreach (var item in queue)
                        {
                            item.Switch();
                        }

                        // Clearing the record makes the player start the sequence over after
                        // watching it.
                        stepOnRecords.Clear();

                        // The return waits slatesBaseTime * 4, the full length of
                        // StarSlates_Control.Switch (two yoyo legs of slatesBaseTime * 2), so the
                        // camera leaves once the plates are back up.
                        curTween = camTarget.transform.DOMove(pb.transform.position, Singleton<GameSetting>.Instance.cameraMoveSpeed)
                                        .SetEase(Ease.Linear)
                                        .SetSpeedBased()
                                        .SetDelay(Singleton<GameSetting>.Instance.slatesBaseTime * 4)
                                        .SetUpdate(true)
                                        .OnComplete(delegate
                                        {
                                            MBSingleton<UIManager>.Instance.ShowUI<UI_Main>();
                                            Destroy(camTarget);
                                            camTarget = null;
                                            (RuntimeGlobalValue_C.FollowCamera as FollowCamera_Overlook).ChangeTarget(pb.transform);
                                            PauseAllEnemy(false);
                                        });
                    });
            }
        }
    }
}
