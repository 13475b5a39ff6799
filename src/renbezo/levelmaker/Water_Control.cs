namespace renbezo.levelmaker
{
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
        }

        /// <summary>
        /// Holds one unit's previous effects. Two units inside at once would overwrite each other's
        /// saved values.
        /// </summary>
        private string[] saveEffect = new string[2] { string.Empty, string.Empty };

        public override void TriggerIn(UnitBehaviour ub)
        {
            base.TriggerIn(ub);
            if (ub == null) return;

            ub.Event.Notify("EnterWater", true);

            // Assumes the unit has a FootEffectControl child, or this throws.
            var com = ub.GetComponentInChildren<FootEffectControl>();
            saveEffect[0] = com.footEffect_walk;
            saveEffect[1] = com.footEffect_run;
            com.footEffect_walk = "S02_WaterRipple_R";
            com.footEffect_run = "S02_WaterRipple_R1.5";
            com.inWater = true;
        }

        public override void TriggerOut(UnitBehaviour ub)
        {
            base.TriggerOut(ub);
            if (ub == null) return;

            ub.Event.Notify("EnterWater", false);

            // Restores what was saved on entry, so an exit without a matching entry writes back
            // empty strings.
            var com = ub.GetComponentInChildren<FootEffectControl>();
            com.footEffect_walk = saveEffect[0];
            com.footEffect_run = saveEffect[1];
            com.inWater = false;
        }
    }
}
