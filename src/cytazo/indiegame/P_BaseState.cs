/*
 * Base for player states: every state except P_DeadState gets a PA_AnyToDead action on the
 * S_TO_DEAD event.
 */
using UnityEngine;

namespace cytazo.indiegame
{
    public class P_BaseState : FSMState<UnitBehaviour>
    {
        public P_BaseState()
        {
            if (GetType() != typeof(P_DeadState))
            {
                AddAction(FSMEventLabelType.S_TO_DEAD, new PA_AnyToDead());
            }
        }
        public T GetStateInMachine<T>() where T : FSMState<UnitBehaviour>
        {
            // Returns null if the machine's state for that type is not a T.
            return Machine.GetState(typeof(T)) as T;
        }
    }
}
