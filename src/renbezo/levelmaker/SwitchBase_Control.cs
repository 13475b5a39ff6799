/*
 * Drives a lever switch. While a player stands in its trigger, an A prompt bobs above it and the A
 * button is bound to SwitchBorder. Pressing A pauses time, walks the player beside the switch and
 * plays the lever, then hands a queue of targets to OnSwitch. OnSwitch flies a temporary camera
 * target to each target, switches it, and finally returns the camera and restores the UI and time.
 * Targets are scene items of the Filter types whose id appears in the comma-separated simpleData.
 */
namespace renbezo.levelmaker
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using DG.Tweening;
    using cytazo.indiegame;

    /// <summary>
    /// 门或者墙上的开关,也可以控制多个几何体
    /// </summary>
    public class SwitchBase_Control : SIIControlBase
    {
        /// <summary>
        /// Filled from simpleData split on commas, with spaces kept, so "1, 2" gives "1" and " 2".
        /// </summary>
        public List<string> switchIds = new List<string>();
        protected Transform floatText;
        //不要持久化该属性
        protected UnitBehaviour pb;
        protected Tweener curTween_text;
        protected Tweener curTween;
        protected Coroutine timer;

        /// <summary>
        /// Object the follow camera tracks during a switch sequence; created in SwitchBorder and
        /// destroyed when the camera returns or in End.
        /// </summary>
        protected GameObject camTarget;
        protected const float animTime = 2;
        /// <summary>
        /// Delay before the first camera flight.
        /// </summary>
        protected const float switchTime = 1.8f;

        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);

            var strs = item.InnerData.simpleData.Split(',');
            switchIds.Clear();
            foreach (var id in strs)
            {
                switchIds.Add(id);
            }

            floatText = Helper.FindChildByName(transform, "AButton");
        }

        public override void End()
        {
            base.End();
            // The timer is cancelled only while the CustomerUpdateMono instance exists.
            if (MBSingleton<CustomerUpdateMono>.Instance)
            {
                MBSingleton<CustomerUpdateMono>.Instance.CancelTimer(timer);
            }
            if (curTween != null) curTween.Kill();
            if (curTween_text != null) curTween_text.Kill();
            if (camTarget != null)
            {
                GameObject.Destroy(camTarget);
            }
        }

        public override void TriggerIn(UnitBehaviour ub)
        {
            base.TriggerIn(ub);
            if (floatText != null)
            {
                // pb is set only when the switch has an AButton child, and SwitchBorder returns
                // while pb is null, so a switch without the prompt can't be used.
                pb = ub;
                floatText.gameObject.SetActive(true);
                // Gives the prompt a fixed world rotation.
                floatText.transform.eulerAngles = new Vector3(-45, -90, 0);

                // Paired with the unsubscribe in TriggerOut.
                ub.GetMe<PlayerBehaviour>().OnABtnPressed += SwitchBorder;

                UIManager.Event.Notify(EventType.EventA_Visible, false);

                // Hops 0.4 up and back after floatAJumpInterval; DORestart on completion replays
                // the hop, delay included, for as long as the tween is alive.
                curTween_text = floatText.DOLocalMoveY(floatText.transform.localPosition.y + 0.4f, Singleton<GameSetting>.Instance.floatAJumpTime / 2)
                    .SetEase(Ease.Linear)
                    .SetDelay(Singleton<GameSetting>.Instance.floatAJumpInterval)
                    .SetLoops(2, LoopType.Yoyo).OnComplete(delegate { floatText.DORestart(); });
            }
        }

        public override void TriggerOut(UnitBehaviour ub)
        {
            base.TriggerOut(ub);
            if (floatText != null)
            {
                floatText.gameObject.SetActive(false);
                ub.GetMe<PlayerBehaviour>().OnABtnPressed -= SwitchBorder;
                pb = null;
                UIManager.Event.Notify(EventType.EventA_Visible, true);
                if (curTween_text != null)
                {
                    // Restart rewinds the prompt to its rest height before the kill, so the next
                    // hop starts from there.
                    curTween_text.Restart();
                    curTween_text.Kill();
                }
            }
        }

        /// <summary>
        /// Bound to the A button by TriggerIn.
        /// </summary>
        protected void SwitchBorder()
        {
            if (pb == null) return;
            pb.PawnContorl.Stop();

            MBSingleton<UIManager>.Instance.CloseUI<UI_Main>();
            PauseAllEnemy(true);

            // A local offset of -0.8 on x, at the player's own height.
            var switchPos = transform.TransformPoint(new Vector3(-0.8f, 0, 0));
            // Keeping the player's height stops the walk from lifting or sinking them.
            switchPos.y = pb.transform.position.y;
            pb.AnimStats.PlayUnScale("Go", WrapMode.Once);
            // The turn, the walk and the turn back to the switch are chained through OnComplete,
            // each speed-based and unaffected by the paused time scale.
            curTween = pb.transform.DOLookAt(switchPos, Singleton<GameSetting>.Instance.playerTurnSpeed)
                .SetEase(Ease.Linear)
                .SetSpeedBased()
                .SetUpdate(true)
                .OnComplete(delegate
                {
                    curTween = pb.transform.DOMove(switchPos, Singleton<GameSetting>.Instance.playerWalkSpeed)
                        .SetEase(Ease.Linear)
                        .SetSpeedBased()
                        .SetUpdate(true)
                        .OnComplete(delegate
                        {
                            curTween = pb.transform.DOLookAt(this.transform.position, Singleton<GameSetting>.Instance.playerTurnSpeed)
                                .SetEase(Ease.Linear)
                                .SetSpeedBased()
                                .SetUpdate(true)
                                .OnComplete(delegate
                                {
                                    pb.AnimStats.PlayUnScale("Open", WrapMode.Once);
                                    AssetPoolingBase<AudioAssetManager>.Instance.Play(SoundType.GetEffect("lagan", SoundType.SoundGender.None));
                                    // The switch's own animation starts 0.7 s after the lever
                                    // pose.
                                    MBSingleton<CustomerUpdateMono>.Instance.SetTimer(0.7f, delegate
                                    {
                                        this.GetComponentInChildren<Animator>().Play("S02_Box01_Switch_AniOpen");
                                    },true);
                                    camTarget = new GameObject("moveObj");
                                    camTarget.transform.position = pb.transform.position;
                                    camTarget.transform.rotation = pb.transform.rotation;
                                    (RuntimeGlobalValue_C.FollowCamera as FollowCamera_Overlook).ChangeTarget(camTarget.transform);

                                    // The queue is built here, from the items present when the
                                    // switch is pressed.
                                    OnSwitch(GetSwitchControls(), true);
                                });
                        });
                });
        }

        /// <summary>
        /// Recursive: each call dequeues one target, flies the camera there, switches it and calls
        /// itself with the shorter queue. With two targets the order is fly, switch, fly, switch,
        /// then the empty-queue branch returns the camera.
        /// </summary>
        protected virtual void OnSwitch(Queue<ISwitchControl> queue, bool isFisrt)
        {
            if (queue.Count > 0)
            {
                var target = queue.Dequeue();
                curTween = camTarget.transform.DOMove(target.Transform.position, Singleton<GameSetting>.Instance.cameraMoveSpeed)
                    .SetEase(Ease.Linear)
                    .SetSpeedBased()
                    .SetDelay(isFisrt ? switchTime : 2)
                    .SetUpdate(true)
                    .OnComplete(delegate
                    {
                        AssetPoolingBase<AudioAssetManager>.Instance.Play(SoundType.GetEffect("qiangtixian", SoundType.SoundGender.None));
                        target.Switch();
                        OnSwitch(queue, false);
                    });
            }
            else
            {
                // pb is cleared by TriggerOut; without it, the return flight and the restore steps
                // are not run.
                if (pb == null) return;
                curTween = camTarget.transform.DOMove(pb.transform.position, Singleton<GameSetting>.Instance.cameraMoveSpeed)
                    .SetEase(Ease.Linear)
                    .SetSpeedBased()
                    .SetDelay(2)
                    .SetUpdate(true)
                    .OnComplete(delegate
                    {
                        MBSingleton<UIManager>.Instance.ShowUI<UI_Main>();
                        GameObject.Destroy(camTarget);
                        camTarget = null;
                        (RuntimeGlobalValue_C.FollowCamera as FollowCamera_Overlook).ChangeTarget(pb.transform);
                        PauseAllEnemy(false);
                    });
            }
        }

        /// <summary>
        /// Item types GetSwitchControls searches; empty here, so the base finds nothing unless a
        /// subclass supplies types.
        /// </summary>
        protected virtual InteractItemType[] Filter
        {
            get
            {
                return new InteractItemType[] { };
            }
        }

        protected Queue<ISwitchControl> GetSwitchControls()
        {
            return GetSwitchControls(switchIds, Filter);
        }

        /// <summary>
        /// 获取可以切换的控制脚本
        /// </summary>
        protected Queue<ISwitchControl> GetSwitchControls(List<string> ids, params InteractItemType[] types)
        {
            // Only items whose component implements ISwitchControl may match the types; otherwise
            // control is null and control.Id throws.
            var list = MBSingleton<ScenceInteractObjectManager>.Instance.GetItemsByType(types);
            var queue = new Queue<ISwitchControl>();
            // Queue order follows the manager's item list, not the order of ids.
            foreach (var item in list)
            {
                var control = item.GetComponent<ISwitchControl>();
                if (ids.Contains(control.Id))
                    queue.Enqueue(control);
            }
            return queue;
        }

        protected void PauseAllEnemy(bool isPause)
        {
            // Sets the global time scale, so everything time-scaled stops, not only enemies;
            // resuming always sets it to 1.
            Time.timeScale = isPause ? 0 : 1;
        }
    }
}
