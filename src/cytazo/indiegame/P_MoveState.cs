/*
 * Player movement state. SendParam stores a MoveParam, which Enter uses for facing, animation and
 * speed. On any level whose name starts with "Level-6" the player always does a hurt walk.
 * Otherwise walking uses walk speed, and running also alerts nearby interactive scene objects.
 * While in the state it listens for EnterWater events, which change the alert radius.
 */
using UnityEngine;

namespace cytazo.indiegame
{
    public class P_MoveState : P_BaseState
    {

        private MoveParam moveParam = null;

        private float stepSoundProgress;

        private UnitBehaviour _ub;

        /// <summary>
        /// These settings are read once, when the state is constructed.
        /// </summary>
        private float runSpeed = Singleton<GameSetting>.Instance.playerRunSpeed;
        private float walkSpeed = Singleton<GameSetting>.Instance.playerWalkSpeed;

        /// <summary>
        /// A field, not reset on Enter, so a water change made during one move carries into the
        /// next run's alert radius.
        /// </summary>
        private float earRange = Singleton<GameSetting>.Instance.enemyEarRange;

        private bool inWater;

        public P_MoveState()
        {

        }
        public override void SendParam(object param)
        {
            base.SendParam(param);
            // Enter reads moveParam, so a MoveParam must be sent before every Enter; a null
            // parameter makes Enter throw.
            moveParam = (MoveParam)param;
        }


        public override void Enter(UnitBehaviour owner)
        {
            base.Enter(owner);

            _ub = owner;
            owner.PawnContorl.SetRotation(moveParam.Pitch);
            if (RuntimeGlobalValue.CurrentLevelName.StartsWith("Level-6"))
            {
                owner.AnimStats.CrossAnimation(PlayerAnimationType.walk_hurt, WrapMode.Loop, 0, 0.5f, 1);
                owner.PawnContorl.Move(Singleton<GameSetting>.Instance.playerHurtMoveSpeed);

            }
            else if(moveParam.MoveType == MoveParam.EMoveType.Walk)
            {
                owner.AnimStats.CrossAnimation(PlayerAnimationType.walk, WrapMode.Loop, 0, 0, 0.75f);
                owner.PawnContorl.Move(walkSpeed);
            }
            else {

                owner.AnimStats.CrossAnimation(PlayerAnimationType.run, WrapMode.Loop, 0, 0, 1);

                // The mask 1 << layer limits the overlap test to the ScenceInteract layer only.
                Collider[] cs = Physics.OverlapSphere(owner.transform.position, earRange, 1 << LayerDefine.ScenceInteract);

                if (cs.Length > 0)
                {
                    foreach (Collider c in cs)
                    {
                        // DontRequireReceiver means objects with no OnHearedPlayer handler are
                        // skipped without an error.
                        c.gameObject.SendMessageUpwards("OnHearedPlayer", owner, SendMessageOptions.DontRequireReceiver);
                    }
                }


                owner.PawnContorl.Move(runSpeed);
            }


            // Subscribed here and removed in Exit, so the handler is active only while this state
            // is current.
            _ub.Event.Subscribe(PlayerEventType.EnterWater, OnEvent);


        }
        public override void Exit(UnitBehaviour owner)
        {
            base.Exit(owner);
            _ub.Event.Unsubscribe(PlayerEventType.EnterWater, OnEvent);
        }

        void OnEvent(string eventType, object param)
        {

            switch (eventType)
            {
                case PlayerEventType.EnterWater:

                    // The event parameter must be a boxed bool; true switches to the water sound
                    // range and false restores the normal ear range.
                    inWater = (bool)param;

                    if (inWater)
                    {
                        earRange = Singleton<GameSetting>.Instance.waterSoundRange;
                    }
                    else
                    {
                        earRange = Singleton<GameSetting>.Instance.enemyEarRange;
                    }

                    break;
            }

        }
    }
}
