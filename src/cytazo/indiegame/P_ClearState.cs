/*
 * Player state that adds nothing; entering it runs only the base Enter.
 */
using UnityEngine;

namespace cytazo.indiegame
{
    public class P_ClearState : P_BaseState
    {
        public P_ClearState()
        {

        }
        public override void Enter(UnitBehaviour owner)
        {
            base.Enter(owner);
        }
    }
}
