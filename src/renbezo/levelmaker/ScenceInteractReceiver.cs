/*
 * Receives the enter and exit messages from ScenceInteractItem and forwards them to the item's
 * SIIControlBase as TriggerIn or TriggerOut, passing this object's UnitBehaviour.
 */
using UnityEngine;

namespace renbezo.levelmaker
{
    public class ScenceInteractReceiver : MonoBehaviour
    {
        UnitBehaviour ub;
        void Start()
        {

        }

        void OnCloseToScenceInteractItem(ScenceInteractItem item)
        {
            OnTriggerItem(item, true);
        }

        void OnFarAwayScenceInteractItem(ScenceInteractItem item)
        {
            OnTriggerItem(item, false);
        }

        protected virtual void OnTriggerItem(ScenceInteractItem item, bool isIn)
        {
            // SendMessage also reaches disabled components, so this check is what makes disabling
            // the receiver ignore items.
            if (!enabled)
                return;
            // GetComponent returns the first component deriving from SIIControlBase, which is the
            // control SetController attached.
            SIIControlBase sc = item.GetComponent<SIIControlBase>();

            if (sc == null)
            {
                Debug.LogError("Not Find SIIControlBase:" + item.name);
                return;
            }
            // Looked up on first use and cached; if there is none, null is passed to the control.
            if (!ub)
                ub = GetComponent<UnitBehaviour>();
            if (isIn)
            {
                sc.TriggerIn(ub);
            }
            else
            {
                sc.TriggerOut(ub);
            }
        }
    }
}
