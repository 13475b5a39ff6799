/*
 * Idle state. Enter stops pawn movement and loops a stand animation. Levels named "Level-6…" get
 * the hurt stand animation, and all others get the normal stand animation.
 */
using UnityEngine;

namespace cytazo.indiegame
{
    public class P_StandState : P_BaseState
    {
        public P_StandState()
        {

        }


        public override void Enter(UnitBehaviour owner)
        {
            base.Enter(owner);
            // StartsWith matches every level in the Level-6 group, not one level.
            if (RuntimeGlobalValue.CurrentLevelName.StartsWith("Level-6"))
            {
                owner.AnimStats.CrossAnimation(PlayerAnimationType.stand_hurt, WrapMode.Loop, 0, 0.5f, 1);
            }
            else
            {
                owner.AnimStats.CrossAnimation(PlayerAnimationType.stand, WrapMode.Loop, 0, 0.5f, 1);
            }
            owner.PawnContorl.Stop();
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
