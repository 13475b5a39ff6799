/*
 * Base component for per-type item behaviour: Begin records the owning item, and subclasses
 * override TriggerIn and TriggerOut, which ScenceInteractReceiver calls.
 */
using UnityEngine;

namespace renbezo.levelmaker
{
    public class SIIControlBase : MonoBehaviour
    {
        protected ScenceInteractItem ownerSII;

        public virtual void Begin(ScenceInteractItem item)
        {
            ownerSII = item;
        }

        public virtual void End()
        {

        }

        public virtual void TriggerIn(UnitBehaviour ub)
        {
        }

        public virtual void TriggerOut(UnitBehaviour ub)
        {
        }
    }
}
