/*
 * Each lifecycle hook here only forwards to SIIControlBase, so this control adds no behavior of
 * its own beyond the base.
 */
namespace renbezo.levelmaker
{
    public class CameraAnimation_Control : SIIControlBase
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
