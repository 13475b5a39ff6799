/*
 * A start point item; each override only calls the SIIControlBase version and adds no behaviour of
 * its own.
 */
namespace renbezo.levelmaker
{
    using UnityEngine;
    using DG.Tweening;
    using cytazo.indiegame;

    public class StartPoint_Control : SIIControlBase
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
