/*
 * A solid wall: Begin makes its collider a non-trigger so it blocks movement, and the other
 * overrides only call the base versions.
 */
namespace renbezo.levelmaker
{
    using UnityEngine;
    using DG.Tweening;
    using cytazo.indiegame;

    public class Wall_Control : WallBase_Control
    {
        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);
            var coli = GetComponent<Collider>();
            // Objects without a collider keep only the base border set-up.
            if (coli != null)
            {
                coli.isTrigger = false;
            }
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
