/*
 * Controls a colored box with two modes. In Line mode its inner collider is solid, and a player
 * inside its trigger who stands at the middle of a face can hold the A button to push it. In
 * NoLine mode it can hide a player if its color is bright enough. Switch blends the "_Line" shader
 * value between 0 and 100, then changes mode. Pushing is a chain of coroutines: OnCheckPosition
 * finds the push point, OnPush moves the box, OnPushOff winds down, and reaching a NoLine box runs
 * OnMerging and OnMergeBox. Those slide this box into the other, add their colors, hand the other
 * box's switch ids to this one and deactivate it. The flags inAnimation, inAnimationEnd and
 * isMergingBox gate button input across these coroutines.
 */
using DG.Tweening;
using cytazo.indiegame;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace renbezo.levelmaker
{
    // 有线和无线两种模式
    // 按住方块按钮自动移动方块
    // 松开则停止移动
    public class ColorBox_Control : SIIControlBase, cytazo.indiegame.ISwitchControl
    {
        public enum BoxMode
        {
            Line,
            NoLine
        }
        public BoxMode mode;
        public Color32 color = Color.white;
        private Transform floatText;
        private DG.Tweening.Tweener curTween_text;
        private float accelerateTime = 2;
        /// <summary>
        /// Seconds for a full border blend. It is measured in unscaled time, so it still runs while
        /// Time.timeScale is 0.
        /// </summary>
        private float animTime = 2;
        private string id = string.Empty;
        private BoxCollider boxCollider;
        private PlayerBehaviour target_ub;
        /// <summary>
        /// True from the first step of OnPush until the push is released or a merge completes;
        /// while set, BeginPush and EndPush do nothing.
        /// </summary>
        private bool inAnimation;
        /// <summary>
        /// True while OnPushOff plays the end animation; it also stops OnPushOff from running twice
        /// at once.
        /// </summary>
        private bool inAnimationEnd;
        /// <summary>
        /// Set on every press and release, even when the press is otherwise ignored; OnPush's loop
        /// keeps moving only while it stays true.
        /// </summary>
        private bool isABtnHolding;
        /// <summary>
        /// A world point on the box's center line level with the player, set by OnCheckPosition.
        /// BeginPush faces the player from here toward the box center.
        /// </summary>
        private Vector3 pushPos = Vector3.zero;
        private MeshRenderer lineMesh;
        private MeshRenderer colorMesh;
        private MeshRenderer colorRenderLight;
        private DG.Tweening.Tweener curTween_move;
        private CharacterController moveControl;
        /// <summary>
        /// Can only become true in NoLine mode; TriggerIn uses it to hide the player.
        /// </summary>
        private bool hideFlag;
        /// <summary>
        /// Non-null from BeginPush until the push or merge ends; EndPush ignores a release when it
        /// is null.
        /// </summary>
        private Coroutine pushCoroutine;
        private bool isMergingBox;
        public string Id
        {
            get { return id; }
        }

        public Transform Transform
        {
            get { return transform; }
        }

        public void Switch()
        {
            // A value of 0 means the border is fully hidden, so it is shown and the box becomes
            // Line. Any other value, including one mid-blend, hides the border and makes the box
            // NoLine.
            float value = GetLineValue();
            if (value == 0)
            {
                ShowBorder(() =>
                {
                    ChangeMode(BoxMode.Line);
                });
            }
            else
            {
                HideBorder(() =>
                {
                    ChangeMode(BoxMode.NoLine);
                });
            }
        }

        private void ChangeMode(BoxMode mode)
        {
            // 碰撞判断
            colorMesh.GetComponent<BoxCollider>().enabled = mode == BoxMode.Line ? true : false;
            this.mode = mode;
            // 隐身判断
            if(mode == BoxMode.NoLine)
            {
                // Every one of r, g and b must reach its threshold, and alpha is not checked. With
                // all thresholds at 200, a color of (255,210,200) hides the player but
                // (255,255,199) does not.
                if (color.r >= Singleton<GameSetting>.Instance.colorBoxHide_R &&
                    color.g >= Singleton<GameSetting>.Instance.colorBoxHide_G &&
                    color.b >= Singleton<GameSetting>.Instance.colorBoxHide_B)
                {
                    hideFlag = true;
                }
                else
                {
                    hideFlag = false;
                }
                // 只有无线模式进入隐身判定
                NGUITools.SetLayer(gameObject, LayerDefine.ScenceInteract);
            }
            else
            {
                hideFlag = false;
                NGUITools.SetLayer(gameObject, LayerMask.NameToLayer("Default"));
            }
        }

        public void ShowBorder(System.Action callBack)
        {
            StartCoroutine(OnBlendShape(0, 100, callBack));
        }

        public void HideBorder(System.Action callBack)
        {
            StartCoroutine(OnBlendShape(100, 0, callBack));
        }


        /// <summary>
        /// t grows by unscaledDeltaTime / animTime each frame, and Lerp clamps t at 1, so value
        /// lands exactly on toV and the loop ends. With animTime 2 at 60 fps that takes about 120
        /// frames, and the callback runs one frame after the last value is set.
        /// </summary>
        private IEnumerator OnBlendShape(float fromV, float toV, System.Action callBack)
        {
            float t = 0;
            float value = fromV;
            while (value != toV)
            {
                t += Time.unscaledDeltaTime / animTime;
                value = Mathf.Lerp(fromV, toV, t);
                SetLineValue(value);
                yield return null;
            }
            if (callBack != null)
            {
                callBack();
            }
        }

        private void SetLineValue(float v)
        {
            // The shader keeps the value in 0..1 while this class works in 0..100; GetLineValue
            // multiplies back.
            lineMesh.material.SetFloat("_Line", v / 100);
        }

        private float GetLineValue()
        {
            return lineMesh.material.GetFloat("_Line") * 100;
        }

        /// <summary>
        /// hideFlag is not updated here; it is recomputed at the next ChangeMode.
        /// </summary>
        public void SetColor(Color32 c)
        {
            color = c;
            colorMesh.material.color = color;
            colorRenderLight.material.SetColor("_TintColor", color);
        }

        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);
            boxCollider = GetComponent<BoxCollider>();
            // This id is the one switches list, and a merge moves those entries onto it.
            id = item.InnerData.simpleData;
            lineMesh = Helper.FindChildByName(transform, "S03_Box01_Line").GetComponent<MeshRenderer>();
            int mode = 0;
            // If simpleData2 fails to parse, mode is set to 0. A value of 0 gives NoLine with the
            // border at 0, and any other integer gives Line with the border at 100.
            int.TryParse(item.InnerData.simpleData2, out mode);
            SetLineValue(mode == 0 ? 0 : 100);
            colorMesh = Helper.FindChildByName(transform, "S03_Box01").GetComponent<MeshRenderer>();
            colorRenderLight = Helper.FindChildByName(transform, "S03_Box01_Light").GetComponent<MeshRenderer>();
            // simpleData3 is split as "r,g,b,a", for example "255,128,0,255". Fewer than four
            // parts throws, and a part that fails to parse becomes 0 (alpha included), replacing
            // the 255 set just below.
            string[] colorStr = item.InnerData.simpleData3.Split(',');
            color = new Color32(0, 0, 0, 255);
            byte.TryParse(colorStr[0], out color.r);
            byte.TryParse(colorStr[1], out color.g);
            byte.TryParse(colorStr[2], out color.b);
            byte.TryParse(colorStr[3], out color.a);
            colorMesh.material.color = color;
            colorRenderLight.material.SetColor("_TintColor", color);
            // This runs after the color is parsed, so the hide test uses the box's real color.
            ChangeMode(mode == 0 ? BoxMode.NoLine : BoxMode.Line);
            floatText = Helper.FindChildByName(transform, "AButton");
            NGUITools.SetLayer(gameObject, LayerMask.NameToLayer("Default"));
        }

        public override void End()
        {
            base.End();
            // Kill stops the tweens without running their OnComplete callbacks.
            if (curTween_text!=null)
            {
                curTween_text.Kill();
            }              
            if (curTween_move != null)
            {
                curTween_move.Kill();
            }              
            if (floatText != null)              
            {
                floatText.gameObject.SetActive(false);
            }
        }

        void SetFloatAVisible(bool b)
        {
            // Only a change restarts the hop, so the calls OnCheckPosition makes every frame
            // leave it playing; Restart puts the prompt back at its start height first.
            if (floatText && floatText.gameObject.activeSelf != b)
            {
                if (curTween_text!=null)
                {
                    curTween_text.Restart();
                    curTween_text.Kill();
                }
                floatText.gameObject.SetActive(b);
                // The prompt gets this fixed world rotation each time its visibility changes.
                floatText.transform.eulerAngles = new Vector3(-45, -90, 0);
                if (b)
                {
                    // The prompt waits floatAJumpInterval, rises 0.4 over half of floatAJumpTime,
                    // then the yoyo loop brings it back down. DORestart(true) then replays it with
                    // the delay included. With an interval of 1 and a jump time of 0.6, it waits 1
                    // s, goes up for 0.3 s and down for 0.3 s, and repeats.
                    curTween_text = floatText.DOLocalMoveY(floatText.transform.localPosition.y + 0.4f, Singleton<GameSetting>.Instance.floatAJumpTime / 2)
                        .SetEase(Ease.Linear)
                        .SetDelay(Singleton<GameSetting>.Instance.floatAJumpInterval)
                        .SetLoops(2, LoopType.Yoyo).OnComplete(() =>
                    {
                        floatText.DORestart(true);
                    });
                }
            }
        }

        /// <summary>
        /// The mode is checked at entry. In Line mode the player's A-button events are hooked and
        /// face checking starts; in NoLine mode a hiding box turns off the foot effect and moves
        /// the player to the HideArea layer.
        /// </summary>
        public override void TriggerIn(UnitBehaviour ub)
        {
            base.TriggerIn(ub);
            if (mode == BoxMode.Line)
            {
                // The cast gives null for a non-player unit, and then OnCheckPosition's loop ends
                // at once.
                target_ub = ub as PlayerBehaviour;
                ub.GetMe<PlayerBehaviour>().OnABtnDown += BeginPush;
                ub.GetMe<PlayerBehaviour>().OnABtnUp += EndPush;
                StartCoroutine(OnCheckPosition());
            }
            else
            {
                if (hideFlag)
                {
                    ub.GetComponentInChildren<FootEffectControl>().disableEffect = true;
                    ub.gameObject.layer = LayerDefine.HideArea;
                }
            }
        }

        public override void TriggerOut(UnitBehaviour ub)
        {
            base.TriggerOut(ub);
            if (mode == BoxMode.Line)
            {
                target_ub = null;
                ub.GetMe<PlayerBehaviour>().OnABtnDown -= BeginPush;
                ub.GetMe<PlayerBehaviour>().OnABtnUp -= EndPush;
                StopCoroutine(OnCheckPosition());
                // Brings back the ability button that OnCheckPosition hides while the player
                // stands at a face.
                UIManager.Event.Notify(UIEventId.ABLIITY_BUTTON, true);
                SetFloatAVisible(false);
            }
            else
            {
                if (hideFlag)
                {
                    ub.GetComponentInChildren<FootEffectControl>().disableEffect = false;
                    ub.gameObject.layer = LayerDefine.LocalPlayer;
                }
            }
        }

        IEnumerator OnCheckPosition()
        {
            while (target_ub != null && boxCollider != null)
            {
                // The player is tested in the box's local space against a strip 10% of the
                // collider size wide. With size.x 2, |x| below 0.2 counts as the front or back
                // face, and x is zeroed so pushPos lies on the box's local z axis; the z branch
                // does the same for the side faces.
                var pos = transform.InverseTransformPoint(target_ub.transform.position);
                if (Mathf.Abs(pos.x) < boxCollider.size.x * 0.1f)
                {

                    UIManager.Event.Notify(UIEventId.ABLIITY_BUTTON, false);
                    SetFloatAVisible(true);
                    pos.x = 0;
                    pushPos = transform.TransformPoint(pos);
                }
                else if (Mathf.Abs(pos.z) < boxCollider.size.z * 0.1f)
                {
                    UIManager.Event.Notify(UIEventId.ABLIITY_BUTTON, false);
                    SetFloatAVisible(true);
                    pos.z = 0;
                    pushPos = transform.TransformPoint(pos);
                }
                else
                {
                    // Away from both strips, for example at a corner, pushing is not offered.
                    UIManager.Event.Notify(UIEventId.ABLIITY_BUTTON, true);
                    SetFloatAVisible(false);
                }
                yield return null;
            }
        }

        /// <summary>
        /// StopAllCoroutines ends OnCheckPosition and any running border blend on this box. The
        /// prompt is hidden by scaling it to zero rather than deactivating it, so
        /// SetFloatAVisible's active-state check is untouched.
        /// </summary>
        void BeginPush()
        {
            isABtnHolding = true;
            if (inAnimation || inAnimationEnd || isMergingBox)
            {
                return;
            }
            var dir = Vector3.Normalize(transform.position - pushPos);
            Debug.DrawRay(pushPos, dir, Color.black, 2);
            target_ub.transform.forward = dir;
            StopAllCoroutines();
            pushCoroutine = StartCoroutine(OnPush(target_ub));
            if (floatText)
            {
                floatText.localScale = Vector3.zero;
            }
        }

        /// <summary>
        /// OnPush sets inAnimation at its first step, so during a push this returns early, and the
        /// release is picked up by OnPush's loop through isABtnHolding.
        /// </summary>
        void EndPush()
        {
            isABtnHolding = false;
            if (inAnimation || inAnimationEnd || isMergingBox || pushCoroutine == null)
            {
                return;
            }
            StopAllCoroutines();
            StartCoroutine(OnPushOff(target_ub));
        }

        /// <summary>
        /// PushStart plays for 1.667 s, then the box moves along the player's forward with y
        /// zeroed. SimpleMove takes a speed in units per second and adds gravity itself.
        /// </summary>
        IEnumerator OnPush(PlayerBehaviour ub)
        {
            Debug.Log("OnPush");
            inAnimation = true;
            ub.PawnContorl.EnableRotation = false;
            ub.AnimStats.AddIgnore("Run", "Go");
            ub.AnimStats.CrossAnimation("PushStart", WrapMode.Once, 0, 0.5f, 1.0f);
            yield return new WaitForSeconds(1.667f);
            ub.AnimStats.CrossAnimation("PushCycle", WrapMode.Loop, 0, 0.5f, 1.0f);
            var movDir = ub.transform.forward;
            float time = 0, speed = 0;
            movDir.y = 0;
            // A CharacterController is added if the box has none; OnPushOff destroys it again so
            // the box stops acting as a mover.
            moveControl = gameObject.AddMissingComponent<CharacterController>();
            moveControl.height = 2;
            moveControl.radius = 0.8f;
            moveControl.center = new Vector3(0, 1, 0);
            while (time > accelerateTime)
            {
                time += Time.deltaTime / accelerateTime;
                speed = Mathf.Lerp(0, Singleton<GameSetting>.Instance.colorBoxMoveSpeed, time);
                moveControl.SimpleMove(movDir * speed);
                yield return null;
            }
            // Merge candidates are captured once, when movement starts. This box is in Line mode,
            // so the NoLine filter leaves it out.
            var nearBoxes = GetNearbyNoLineBoxes();
            while (isABtnHolding)
            {
                // The box moves only while the player is in the Run state and the stick direction
                // is within 30 degrees of the push direction. For example, a pitch of 20 degrees
                // against a push along world forward gives 20, so the box moves; otherwise the
                // push animation is frozen.
                if (ub.FSM.CurrentStateId == (int)UnitStateType.Run)
                {
                    AssetPoolingBase<AudioAssetManager>.Instance.CheckPlay(SoundType.GetEffect("tuixiangzi"), true, int.MaxValue);
                    //计算方向与玩家朝向角度                    
                    var pitch = ub.GetMe<PlayerBehaviour>().curMoveParam.Pitch;
                    var angle = Vector3.Angle(Quaternion.Euler(0,pitch,0) * Vector3.forward, movDir);
                    Debug.Log("OnPush angle:" + angle);
                    if (angle < 30)
                    {
                        speed = Singleton<GameSetting>.Instance.colorBoxMoveSpeed;
                        moveControl.SimpleMove(movDir * speed);
                        ub.AnimStats.CrossAnimation("PushCycle", WrapMode.Loop, 0, 0.5f, 1.0f);
                    }
                    else
                    {
                        ub.AnimStats.Freeze("PushCycle");
                    }
                }
                else
                {
                    AssetPoolingBase<AudioAssetManager>.Instance.Stop("tuixiangzi");
                    ub.AnimStats.Freeze("PushCycle");
                }
                for (int i = 0; i < nearBoxes.Count; i++)
                {
                    // Coming within colorBoxMergeDistance of any candidate starts the merge. The
                    // yield break skips the lines after the loop, and the merge's tween callback
                    // clears inAnimation and pushCoroutine instead.
                    if (Vector3.Distance(nearBoxes[i].transform.position, transform.position) < Singleton<GameSetting>.Instance.colorBoxMergeDistance)
                    {
                        yield return StartCoroutine(OnMerging(ub, nearBoxes[i]));
                        yield break;
                    }
                }
                yield return null;
            }
            // This is reached only when the button is released; the flags are cleared after the
            // wind-down finishes.
            yield return StartCoroutine(OnPushOff(ub));
            inAnimation = false;
            pushCoroutine = null;
        }

        /// <summary>
        /// Player control is locked for the 0.8 s PushEnd animation, then Idel is played and
        /// control is given back one frame later. After that the prompt's scale is restored and
        /// face checking starts again, so the box can be pushed once more.
        /// </summary>
        IEnumerator OnPushOff(PlayerBehaviour ub)
        {
            if (inAnimationEnd)
            {
                yield break;
            }
            Debug.Log("OnPushOff");
            AssetPoolingBase<AudioAssetManager>.Instance.Stop("tuixiangzi");
            if (moveControl)
            {
                Destroy(moveControl);
            }
            inAnimationEnd = true;
            ub.enableControl = false;
            ub.AnimStats.StopAll();
            ub.AnimStats.CrossAnimation("PushEnd", WrapMode.Once, 0, 0.5f, 2.0f);
            yield return new WaitForSeconds(0.8f);
            ub.AnimStats.CrossAnimation("Idel", WrapMode.Loop, 0, 0.5f, 1.0f);
            ub.AnimStats.RemoveIgnore("Run", "Go");
            yield return null;
            ub.enableControl = true;
            ub.PawnContorl.EnableRotation = true;
            if (floatText)
            {
                floatText.localScale = Vector3.one;
            }
            StartCoroutine(OnCheckPosition());
            inAnimationEnd = false;
        }

        /// <summary>
        /// isMergingBox is set first so button events are ignored throughout. Control is locked
        /// again after OnPushOff, because OnPushOff has just restored it.
        /// </summary>
        IEnumerator OnMerging(PlayerBehaviour ub, ColorBox_Control targetBox)
        {
            Debug.Log("OnMerging: true");
            isMergingBox = true;
            yield return StartCoroutine(OnPushOff(ub));
            ub.enableControl = false;
            ub.PawnContorl.EnableRotation = false;
            yield return StartCoroutine(OnMergeBox(ub, targetBox));
        }

        IEnumerator OnMergeBox(PlayerBehaviour ub, ColorBox_Control targetBox)
        {
            Debug.Log("OnMergeBox");
            // A time scale of 0 freezes scaled-time play. The tween uses SetUpdate(true) to run on
            // unscaled time, and SetSpeedBased makes colorBoxMergeSpeed a speed in units per
            // second rather than a duration.
            Time.timeScale = 0;
            // 移动到target box
            curTween_move = transform
                .DOMove(targetBox.transform.position, Singleton<GameSetting>.Instance.colorBoxMergeSpeed)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .SetUpdate(true)
                .OnComplete(() =>
                {
                    // 颜色变化
                    // id变化
                    SetColor((Color)targetBox.color + (Color)color);
                    // The colors are added as floats before this, and the conversion back to
                    // Color32 clamps each channel, so (200,0,0) plus (100,50,0) gives (255,50,0).
                    // Each color box switch that listed the absorbed box's id drops it and gains
                    // this box's id once.
                    foreach (var switchItem in GetNearbyBoxSwitches())
                    {
                        if (switchItem.switchIds.Contains(targetBox.Id))
                        {
                            switchItem.switchIds.Remove(targetBox.Id);
                            if (!switchItem.switchIds.Contains(id))
                            {
                                switchItem.switchIds.Add(id);
                            }
                        }
                    }
                    // Time scale, player control and the flags are restored only when the slide
                    // completes. Deactivating the absorbed box also keeps it out of later
                    // GetNearbyNoLineBoxes results, which require activeInHierarchy.
                    Time.timeScale = 1;
                    ub.enableControl = true;
                    ub.PawnContorl.EnableRotation = true;
                    isMergingBox = false;
                    inAnimation = false;
                    pushCoroutine = null;
                    Debug.Log("OnMerging: false");
                    // 关掉target box
                    targetBox.gameObject.SetActive(false);
                });
            // This returns one frame after the tween starts, while the tween keeps running on its
            // own.
            yield return null;
        }

        /// <summary>
        /// Returns every active NoLine color box the manager holds, with no distance filter; OnPush
        /// does the distance test.
        /// </summary>
        List<ColorBox_Control> GetNearbyNoLineBoxes()
        {
            var items = MBSingleton<ScenceInteractObjectManager>.Instance
                .GetItemsByType(InteractItemType.ColorBox);
            return items.Select(x => x.GetComponent<ColorBox_Control>())
                .Where(x => x.mode == BoxMode.NoLine && x.gameObject.activeInHierarchy)
                .ToList();
        }

        /// <summary>
        /// Returns every color box switch the manager holds, with no distance filter.
        /// </summary>
        List<ColorBoxSwitch_Control> GetNearbyBoxSwitches()
        {
            var items = MBSingleton<ScenceInteractObjectManager>.Instance
                .GetItemsByType(InteractItemType.ColorBoxSwitch);
            return items.Select(x => x.GetComponent<ColorBoxSwitch_Control>()).ToList();
        }

        void Update()
        {
            if (target_ub == null)
            {
                return;
            }
            // If the player dies mid-push, pushing stops and the box no longer follows that
            // player; the push is wound down as OnPushOff does, so the box can be pushed again.
            if (target_ub.FSM.CurrentStateId == (int)UnitStateType.Die)
            {
                StopAllCoroutines();
                if (inAnimation || inAnimationEnd)
                {
                    AssetPoolingBase<AudioAssetManager>.Instance.Stop("tuixiangzi");
                    if (moveControl)
                    {
                        Destroy(moveControl);
                    }
                    target_ub.AnimStats.RemoveIgnore("Run", "Go");
                    inAnimation = false;
                    inAnimationEnd = false;
                    pushCoroutine = null;
                }
                // Clearing the target ends OnCheckPosition's loop and makes later Updates return
                // early.
                target_ub = null;
            }
        }
    }
}
