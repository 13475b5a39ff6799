/*
 * Implements an inspection switch. Standing in a BodySwitch trigger shows a bobbing prompt, and
 * pressing A sends the camera from the player to a randomly chosen target body whose id is in the
 * switch's comma-separated list. Body_Control and Body2_Control are those targets, each exposing
 * an id read from its own data. While the camera watches, invisible enemies fade in; a second
 * press fades them out and returns the camera and control to the player. The calls share the
 * tweens, the temporary camera target and the watching flag, and End kills or destroys whatever is
 * still live.
 */
using cytazo.indiegame;
using DG.Tweening;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using System.Linq;

namespace renbezo.levelmaker
{
    /// <summary>
    /// A switch target whose Id is the item's simpleData, set in Begin; its Switch does nothing.
    /// </summary>
    public class Body_Control : SIIControlBase, ISwitchControl
    {
        private string id = string.Empty;
        public string Id
        {
            get
            {
                return id;
            }
        }
        public Transform Transform => transform;

        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);
            id = item.InnerData.simpleData;
        }

        public override void End()
        {
            base.End();
        }
        public void Switch()
        {

        }
    }
    /// <summary>
    /// Adds nothing to Body_Control; OnSwitch looks for targets among both the Body and Body2 item
    /// types.
    /// </summary>
    public class Body2_Control : Body_Control
    {

    }

    public class BodySwitch_Control : SIIControlBase
    {
        public List<string> switchIds = new List<string>();
        protected Transform floatText;
        protected UnitBehaviour pb;
        protected Tweener curTween_text;
        protected Tweener curTween;
        protected Coroutine timer;
        protected GameObject camTarget;
        protected const float animTime = 2;
        /// <summary>
        /// Delay in seconds before the soul effect and the camera start moving toward the target
        /// body.
        /// </summary>
        protected const float switchTime = 1.8f;
        /// <summary>
        /// Set once the camera reaches its viewing point; it decides whether the next A press
        /// starts or ends the inspection.
        /// </summary>
        private bool inWatching;
        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);

            // "a,b" yields the ids a and b; the list is cleared first so a repeated Begin does not
            // keep old ids.
            string[] ids = item.InnerData.simpleData.Split(',');
            switchIds.Clear();

            foreach (string id in ids)
            {
                switchIds.Add(id);
            }

            #region 可见交互物
            floatText = Helper.FindChildByName(transform, "AButton");
            #endregion
        }

        public override void End()
        {
            base.End();

            if (MBSingleton<CustomerUpdateMono>.Instance)
            {
                MBSingleton<CustomerUpdateMono>.Instance.CancelTimer(timer);
            }

            if (curTween != null)
            {
                curTween.Kill();
            }
            if (curTween_text != null)
            {
                curTween_text.Kill();
            }

            if (camTarget != null)
            {
                GameObject.Destroy(camTarget);
            }
        }

        public override void TriggerIn(UnitBehaviour ub)
        {
            base.TriggerIn(ub);

            // Without an AButton child, the switch never subscribes to the A button and so cannot
            // be used.
            if (floatText != null)
            {
                pb = ub;

                floatText.gameObject.SetActive(true);
                floatText.transform.eulerAngles = new Vector3(-45, -90, 0f);
                ub.GetMe<PlayerBehaviour>().OnABtnUp += Switch;
                UIManager.Event.Notify(UIEventId.ABLIITY_BUTTON, false);
                // Bobs the prompt up 0.4 and back once after a delay; on completion the prompt's
                // tweens restart, so the bob repeats while the player stays inside.
                curTween_text = floatText.DOLocalMoveY(floatText.transform.localPosition.y + 0.4f, Singleton<GameSetting>.Instance.floatAJumpTime / 2)
                    .SetEase(Ease.Linear)
                    .SetDelay(Singleton<GameSetting>.Instance.floatAJumpInterval)
                    .SetLoops(2, LoopType.Yoyo).OnComplete(() =>
                    {
                        floatText.DORestart(true);
                    });
            }
        }

        public override void TriggerOut(UnitBehaviour ub)
        {
            base.TriggerOut(ub);

            if (floatText != null)
            {
                floatText.gameObject.SetActive(false);
                ub.GetMe<PlayerBehaviour>().OnABtnUp -= Switch;
                pb = null;
                UIManager.Event.Notify(UIEventId.ABLIITY_BUTTON, true);

                // Restarting before killing puts the prompt back at its starting height for the
                // next entry.
                if (curTween_text != null)
                {
                    curTween_text.Restart(true);
                    curTween_text.Kill();
                }
            }
        }

        protected void Switch()
        {
            if (pb == null)
            {
                return;
            }

            Debug.Log("body switch!");

            // First press: the player is frozen and turned toward the switch at a speed-based
            // rate, and the Open animation, sound and OnSwitch follow only once the player faces
            // it.
            if (!inWatching)
            {
                UIManager.Event.Notify(UIEventId.BACK_BTN,true);
                UIManager.Event.Notify(UIEventId.ABLIITY_BUTTON, true);
                pb.PawnContorl.Stop();
                (pb as PlayerBehaviour).enableControl = false;

                curTween = pb.transform.DOLookAt(this.transform.position, Singleton<GameSetting>.Instance.playerTurnSpeed)
                    .SetEase(Ease.Linear).SetSpeedBased().SetUpdate(true).OnComplete(() =>
                    {
                        pb.AnimStats.PlayUnScale("Open", WrapMode.Once);

                        AssetPoolingBase<AudioAssetManager>.Instance.Play(SoundType.GetEffect("anjian", SoundType.SoundGender.None));

                        OnSwitch();
                    });
            }
            else
            {
                // Second press: the enemies fade out and the camera target glides back to the
                // player, after which the target is destroyed and the camera and control return to
                // the player.
                UIManager.Event.Notify(UIEventId.ABLIITY_BUTTON, true);
                inWatching = false;
                ShowEnemy(false);

                curTween = camTarget.transform.DOMove(pb.transform.position, Singleton<GameSetting>.Instance.cameraMoveSpeed)
                    .SetEase(Ease.Linear).SetSpeedBased().SetUpdate(true).OnComplete(() =>
                    {
                        UIManager.Event.Notify(UIEventId.BACK_BTN, false);
                        UIManager.Event.Notify(UIEventId.ABLIITY_BUTTON, false);
                        GameObject.Destroy(camTarget);
                        camTarget = null;
                        (RuntimeGlobalValue_C.FollowCamera as FollowCamera_Overlook).ChangeTarget(pb.transform);
                        (pb as PlayerBehaviour).enableControl = true;
                    });
            }
        }

        protected virtual void OnSwitch()
        {
            // Targets are shuffled with a seed taken from the time since startup, and the first
            // one is used, so each press may pick a different body.
            var bodys = GetSwitchControls(switchIds, InteractItemType.Body, InteractItemType.Body2);

            bodys.RandomList((int)Time.realtimeSinceStartup);

            var body = bodys[0];

            //feixing
            AssetPoolingBase<EffectAssetManager>.Instance.CreateEffect("S04_Soul", pb.transform.position + Vector3.up, (o) =>
            {
                o.transform.DOMove(body.Transform.position + Vector3.up, Singleton<GameSetting>.Instance.cameraMoveSpeed).SetEase(Ease.Linear)
                .SetSpeedBased().SetDelay(switchTime).SetUpdate(true).OnComplete(() =>
                {
                    AssetPoolingBase<EffectAssetManager>.Instance.DestroyEffect(o);
                });
            });

            //C摄像机看向头头
            camTarget = new GameObject("moveObj");
            camTarget.transform.position = pb.transform.position;
            camTarget.transform.rotation = pb.transform.rotation;
            (RuntimeGlobalValue_C.FollowCamera as FollowCamera_Overlook).ChangeTarget(camTarget.transform);

            curTween = camTarget.transform.DOMove(body.Transform.position, Singleton<GameSetting>.Instance.cameraMoveSpeed).SetEase(Ease.Linear)
                .SetSpeedBased().SetDelay(switchTime).SetUpdate(true).OnComplete(() =>
            {
                // Stops here if the player left the trigger while the camera was moving.
                if (pb == null)
                {
                    return;
                }
                AssetPoolingBase<AudioAssetManager>.Instance.Play(SoundType.GetEffect("rentibowen", SoundType.SoundGender.None));

                //send ring
                AssetPoolingBase<EffectAssetManager>.Instance.CreateEffect("S04_ProbeEffect", body.Transform.position + Vector3.up * 0.1f, (o) =>
                {
                    // The probe ring grows to five times its size over 2 seconds before the camera
                    // moves on.
                    curTween = o.transform.DOScale(Vector3.one * 5, 2.0f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
                    {
                        AssetPoolingBase<EffectAssetManager>.Instance.DestroyEffect(o);

                        var camTargetTo = body.Transform.position;
                        // simpleData2 may give the viewing point as "x,y,z" in invariant culture,
                        // so "1.5,0,-2" becomes (1.5, 0, -2); without it the camera stays on the
                        // body.
                        if (!string.IsNullOrEmpty(ownerSII.InnerData.simpleData2))
                        {
                            var param = ownerSII.InnerData.simpleData2.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToList();
                            camTargetTo = new Vector3(param[0], param[1], param[2]);
                        }

                        // This tween is speed-based, so 2.0 is units per second. The A button can
                        // end the inspection only after arrival, while the enemies below begin
                        // fading in at the same time.
                        curTween = camTarget.transform.DOMove(camTargetTo, 2.0f).SetEase(Ease.Linear)
                        .SetSpeedBased().SetUpdate(true).OnComplete(() =>
                        {
                            UIManager.Event.Notify(UIEventId.ABLIITY_BUTTON, false);
                            inWatching = true;
                        });

                        ShowEnemy(true);
                    });
                });
            });
        }

        protected List<ISwitchControl> GetSwitchControls(List<string> ids, params InteractItemType[] types)
        {
            // Keeps the items of the given types whose ISwitchControl Id is in ids, in the
            // manager's order.
            var items = MBSingleton<ScenceInteractObjectManager>.Instance.GetItemsByType(types);
            var ret = new List<ISwitchControl>();
            foreach (var item in items)
            {
                var ssc = item.GetComponent<ISwitchControl>();
                if (ids.Contains(ssc.Id))
                {
                    ret.Add(ssc);
                }
            }

            return ret;
        }

        void ShowEnemy(bool b)
        {
            //视野变化
            var cam = Helper.FindChildByName(RuntimeGlobalValue_C.FollowCameraObj.transform, "Camera_Effect02");
            var material = cam.GetComponentInChildren<MeshRenderer>(true).material;
            if (b)
            {
                // Scales the overlay's width by the screen aspect relative to 16:9: a 1920x1080
                // screen gives 1.0, and a 4:3 screen gives about 0.75.
                float rate = Camera.main.aspect * 1080 / 1920;
                cam.transform.localScale = new Vector3(rate, 1, 1);
                cam.gameObject.SetActive(true);
                material.SetFloat("_Alpha", 0);
                material.DOFloat(0.5f, "_Alpha", Singleton<GameSetting>.Instance.invisibleEnemyFadeTime);
            }
            else
            {
                material.DOFloat(0f, "_Alpha", Singleton<GameSetting>.Instance.invisibleEnemyFadeTime).OnComplete(() =>
                {
                    cam.gameObject.SetActive(false);
                });
            }

            // Every invisible enemy fades along with the overlay, using the same fade time.
            var enemys = MBSingleton<ScenceInteractObjectManager>.Instance.GetItemsByType(InteractItemType.Enemy_Invisible);
            foreach (var item in enemys)
            {
                var control = item.GetComponent<Enemy_Invisible_Control>();
                control.SetVisible(b, Singleton<GameSetting>.Instance.invisibleEnemyFadeTime);
            }
        }
    }
}
