/*
 * Makes an eye item's pupil follow the nearest candidate each frame by shifting the _eye texture
 * offset of its material. Candidates are the local player, unless it is on the HideArea layer or
 * tagged HidePlayer, and every active enemy item of the three enemy types. An enemy wins only when
 * it is strictly closer than the player. A new target gets a 0.5-second tween, during which Update
 * skips work, while the same target is followed with instant offsets.
 */
using System.Collections.Generic;
using cytazo.indiegame;
using DG.Tweening;
using UnityEngine;

namespace renbezo.levelmaker
{
    public class Eye_Control : SIIControlBase
    {
        private Transform lookTarget;
        private Transform lastLookTarget;
        protected Material eyeMat;
        private bool inTweening;

        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);

            inTweening = false;
            // Reading .material gives this eye its own material instance to offset.
            eyeMat = GetComponentInChildren<MeshRenderer>().material;
        }

        private void Update()
        {
            if (inTweening || AssetPoolingBase<PlayerAssetManager>.Instance.LocalPlayerObj == null)
            {
                return;
            }

            float minDist = 0;

            lookTarget = AssetPoolingBase<PlayerAssetManager>.Instance.LocalPlayerObj.transform;            

            if (lookTarget.gameObject.layer == LayerDefine.HideArea
                || lookTarget.gameObject.tag == "HidePlayer")
            {
                lookTarget = null;
                // For a hidden player, MaxValue lets any active enemy win.
                minDist = float.MaxValue;
            }
            else
            {
                minDist = Vector3.Distance(lookTarget.position, base.transform.position);
            }
            List<ScenceInteractItem> list = MBSingleton<ScenceInteractObjectManager>.Instance.GetItemsByType(
                InteractItemType.Enemy_Invisible,
                InteractItemType.Enemy,
                InteractItemType.Enemy_Aoe
               );

            for (int i = 0; i < list.Count; i++)
            {
                if (!list[i].gameObject.activeInHierarchy)
                {
                    continue;
                }

                float distance = Vector3.Distance(list[i].transform.position, transform.position);
                if (distance < minDist)
                {
                    minDist = distance;
                    lookTarget = list[i].transform;
                }
            }
            // With no visible player and no active enemy, the offset stays where it was.
            if (lookTarget == null)
            {
                return;
            }

            // The target direction is taken in the eye's local space and scaled to length 0.2.
            // Local z becomes the x offset and negative local x the y offset, so a target straight
            // ahead gives (0, 0, 0.2), then SetEyePos(0.2, 0), clamped to (0.18, 0).
            Vector3 tempDir = base.transform.InverseTransformVector(lookTarget.transform.position - transform.position).normalized * 0.2f;

            if (lastLookTarget != lookTarget)
            {
                lastLookTarget = lookTarget;
                SetEyePos(tempDir.z, -tempDir.x, 0.5f);
            }
            else
            {
                SetEyePos(tempDir.z, -tempDir.x, 0);
            }



        }

        private const float offsetX_max = 0.18f;
        private const float offsetX_min = -0.18f;

        private const float offsetY_max = 0.08f;
        private const float offsetY_min = -0.08f;

        /// <summary>
        /// Clamps to ±0.18 horizontally and ±0.08 vertically. A positive time starts a tween and
        /// sets inTweening until it completes, which blocks Update's retargeting in the meantime.
        /// </summary>
        public void SetEyePos(float x, float y,float time = 0)
        {
            x = Mathf.Clamp(x, offsetX_min, offsetX_max);
            y = Mathf.Clamp(y, offsetY_min, offsetY_max);

            if (time > 0)
            {
                inTweening = true;
                eyeMat.DOOffset(new Vector2(x, y), "_eye", time).OnComplete(() =>
                {
                    inTweening = false;
                });
            }
            else
            {
                eyeMat.SetTextureOffset("_eye", new Vector2(x, y));
            }
        }

    }
}
