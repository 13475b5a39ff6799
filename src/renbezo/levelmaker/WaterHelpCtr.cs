/*
 * Forwards trigger enters and exits on a child mesh collider to the Water_Control of the first
 * Water item in ScenceInteractObjectManager.
 */
using UnityEngine;

namespace renbezo.levelmaker
{
	public class WaterHelpCtr : MonoBehaviour
	{
		private Water_Control water_Control;
		private void Awake()
		{
			// Unity supports a mesh collider as a trigger only when it is convex, so both flags
			// are set together.
			MeshCollider mc = GetComponentInChildren<MeshCollider>(true);
			mc.convex = true;
			mc.isTrigger = true;
		}
		private void OnTriggerEnter(Collider other)
		{
			Debug.LogWarning("WaterHelpControl OnTriggerEnter");
			// The lookup is cached once it succeeds. If there is no Water item, nothing is
			// forwarded and the lookup repeats on the next enter, and exits are forwarded only
			// after an enter has found the control.
			if(water_Control == null)
			{
				var list = MBSingleton<ScenceInteractObjectManager>.Instance.GetItemsByType(InteractItemType.Water);
				if (list.Count > 0)
				{
					water_Control = list[0].GetComponent<Water_Control>();
				}
			}
			if(water_Control != null)
            {
				water_Control.TriggerIn(other.GetComponent<UnitBehaviour>());
            }
		}

		private void OnTriggerExit(Collider other)
		{
			Debug.LogWarning("WaterHelpControl OnTriggerExit");
			if (water_Control != null)
			{
				water_Control.TriggerOut(other.GetComponent<UnitBehaviour>());
			}
		}
	}

}
