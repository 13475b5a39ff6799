/*
 * A carving NavMeshObstacle sized from the BoxCollider cuts this hiding spot out of the navmesh,
 * so agents route around it. A unit inside gets the HideArea layer, which enemy eye rays and
 * Eye_Control ignore, and loses its foot effect. Leaving restores LocalPlayer and the effect.
 */
using cytazo.indiegame;
using UnityEngine;
using UnityEngine.AI;

namespace renbezo.levelmaker
{
    public class HideArea_Control : SIIControlBase
    {
        protected NavMeshObstacle obstacle;

        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);
            obstacle = gameObject.AddMissingComponent<NavMeshObstacle>();

            BoxCollider box = GetComponent<BoxCollider>();
            obstacle.size = box.size;
            obstacle.carving = true;

        }

        public override void TriggerIn(UnitBehaviour ub)
        {
            base.TriggerIn(ub);
            ub.GetComponentInChildren<FootEffectControl>().disableEffect = true;
            ub.gameObject.layer = LayerDefine.HideArea;
        }

        public override void TriggerOut(UnitBehaviour ub)
        {
            base.TriggerOut(ub);
            ub.GetComponentInChildren<FootEffectControl>().disableEffect = false;
            ub.gameObject.layer = LayerDefine.LocalPlayer;
        }
    }
}
