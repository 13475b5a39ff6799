/*
 * Freezes the player who enters this point and swaps the main UI for UI_About_End.
 */
namespace renbezo.levelmaker
{
    using UnityEngine;
    using DG.Tweening;
    using cytazo.indiegame;

    public class StaffPoint_Control : SIIControlBase
    {
        public override void TriggerIn(UnitBehaviour ub)
        {
            base.TriggerIn(ub);

            // Treats the entering unit as a PlayerBehaviour, turns off its ScenceInteractReceiver
            // and leaves it idling in a loop.
            var pb = ub as PlayerBehaviour;
            pb.GetComponent<ScenceInteractReceiver>().enabled = false;
            pb.PawnContorl.Stop();
            pb.AnimStats.CrossAnimation("Idel", WrapMode.Loop);

            MBSingleton<UIManager>.Instance.CloseUI<UI_Main>();
            MBSingleton<UIManager>.Instance.ShowUI<UI_About_End>();
        }
    }
}
