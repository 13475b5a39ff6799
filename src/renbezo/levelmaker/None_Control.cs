/*
 * Each override only calls the SIIControlBase version, so this item adds no behavior beyond the
 * base control's Begin, End and trigger handling.
 */
using UnityEngine;

namespace renbezo.levelmaker
{
    public class None_Control : SIIControlBase
    {
        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);

        }

        public override void End()
        {
            base.End();

        }

        public override void TriggerIn(UnitBehaviour ub)
        {
            base.TriggerIn(ub);           
        }
        public override void TriggerOut(UnitBehaviour ub)
        {
            base.TriggerOut(ub);

        }
    }
}
