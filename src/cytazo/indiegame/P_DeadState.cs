/*
 * Player death state. SendParam chooses between a normal death and a freeze. Enter stops camera
 * following and movement, then either plays the looping dead animation or pauses every animation,
 * and closes the main UI.
 */
using UnityEngine;
using DG.Tweening;

namespace cytazo.indiegame
{
    public class P_DeadState : P_BaseState
    {

        public enum DeadType
        {
            Normal,
            Freeze,

        }

        /// <summary>
        /// Defaults to Normal, the enum's first value, until a parameter sets it.
        /// </summary>
        DeadType deadType;

        public P_DeadState()
        {

        }


        public override void SendParam(object param)
        {
            base.SendParam(param);
            // A null parameter keeps the previous death type, so a reused state stays Freeze until
            // it is sent Normal.
            if (param != null)
            {
                deadType = (DeadType)param;
            }

        }


        public override void Enter(UnitBehaviour owner)
        {
            base.Enter(owner);

            RuntimeGlobalValue_C.FollowCamera.enableFollow = false;

            PlayerBehaviour pb = owner as PlayerBehaviour;

            pb.PawnContorl.Stop();
            pb.AnimStats.canFreeze = false;
            // Freeze pauses the current pose instead of crossfading to the dead animation.
            if (deadType == DeadType.Normal)
            {
                pb.AnimStats.CrossAnimation(PlayerAnimationType.dead, WrapMode.ClampForever, 0, 0.5f, 1);
            }
            else
            {
                pb.AnimStats.PauseAll(true);
            }

            MBSingleton<UIManager>.Instance.CloseUI<UI_Main>(false);


        }
        public override void Run(UnitBehaviour owner)
        {
            base.Run(owner);

        }
        public override void Exit(UnitBehaviour owner)
        {
            base.Exit(owner);
        }


    }
}
