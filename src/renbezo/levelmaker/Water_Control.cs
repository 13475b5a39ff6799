/*
 * Swaps a unit's footstep effects for water ripples while it is inside the water and puts them
 * back when it leaves, sending an "EnterWater" event with true or false each way.
 */
namespace renbezo.levelmaker
{
    using System.Collections.Generic;
    using UnityEngine;
    using DG.Tweening;
    using cytazo.indiegame;

    public class Water_Control : SIIControlBase
    {
        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);
        }

        public override void End()
        {
            base.End();
            saveEffect.Clear();
        }

        /// <summary>
        /// Holds each unit's previous effects while it is inside.
        /// </summary>
        private Dictionary<UnitBehaviour, string[]> saveEffect = new Dictionary<UnitBehaviour, string[]>();

        public override void TriggerIn(UnitBehaviour ub)
        {
            base.TriggerIn(ub);
            if (ub == null) return;

            ub.Event.Notify("EnterWater", true);

            var com = ub.GetComponentInChildren<FootEffectControl>();
            // The unit's current walk and run effects are stored before being overwritten, keyed
            // by the unit.
            saveEffect[ub] = new string[2] { com.footEffect_walk, com.footEffect_run };
            com.footEffect_walk = "S02_WaterRipple_R";
            com.footEffect_run = "S02_WaterRipple_R1.5";
            com.inWater = true;
        }

        public override void TriggerOut(UnitBehaviour ub)
        {
            base.TriggerOut(ub);
            if (ub == null) return;

            ub.Event.Notify("EnterWater", false);

            var com = ub.GetComponentInChildren<FootEffectControl>();
            string[] saved;
            if (!saveEffect.TryGetValue(ub, out saved))
            {
                // A unit that leaves with no saved entry gets empty effect names.
                saved = new string[2] { string.Empty, string.Empty };
            }
            // Removing the entry keeps the dictionary limited to units still inside.
            saveEffect.Remove(ub);
            com.footEffect_walk = saved[0];
            com.footEffect_run = saved[1];
            com.inWater = false;
        }
    }
}
