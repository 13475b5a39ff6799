/*
 * Turns the wall's collider, if there is one, into a trigger so units walk through it. Inside, a
 * unit is tagged HidePlayer, which Eye_Control treats as hidden, and its foot effect is off.
 * Leaving sets the tag to Untagged and restores the effect.
 */
using cytazo.indiegame;
using UnityEngine;

namespace renbezo.levelmaker
{
    public class NoBorderWall_Control : WallBase_Control
    {
        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);
            var col = GetComponent<Collider>();
            if (col != null)
            {
                col.isTrigger = true;
            }
        }

        public override void TriggerIn(UnitBehaviour ub)
        {
            base.TriggerIn(ub);
            ub.GetComponentInChildren<FootEffectControl>().disableEffect = true;
            ub.gameObject.tag = "HidePlayer";
        }

        public override void TriggerOut(UnitBehaviour ub)
        {
            base.TriggerOut(ub);
            ub.GetComponentInChildren<FootEffectControl>().disableEffect = false;
            ub.gameObject.tag = "Untagged";
        }
    }
}
