/*
 * Gives each enemy item a Rigidbody with gravity off during Begin, after the base setup runs.
 */
using UnityEngine;

namespace renbezo.levelmaker
{
    public class EnemyBase_Control : SIIControlBase
    {
        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);

            Rigidbody rb = gameObject.AddMissingComponent<Rigidbody>();
            rb.useGravity = false;
        }
    }
}
