/*
 * An enemy variant that starts hidden and can fade in or out. It does this through the body
 * material's _Fresnel_Mul and the enabled flag of every SkinnedMeshRenderer below it. Id is taken
 * from simpleData3 in Begin.
 */
using DG.Tweening;
using UnityEngine;

namespace renbezo.levelmaker
{
    public class Enemy_Invisible_Control : Enemy_Control
    {
        public string Id
        {
            get;
            private set;
        }

        /// <summary>
        /// Separate from the base class's private curTween; only SetVisible's fades use it, and End
        /// kills it after the base cleanup.
        /// </summary>
        protected Tweener curTween;

        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);
            Id = ownerSII.InnerData.simpleData3;
            SetVisible(false);

        }

        public override void End()
        {
            base.End();
            
            if (curTween != null)
            {
                curTween.Kill(false);
                curTween = null;
            }
        }

        public void SetVisible(bool b,float time = 0)
        {
            Material outerMat = Helper
                .FindChildByName(transform, "Xiaoguai_jichu")
                .GetComponent<SkinnedMeshRenderer>().material;

            // With a time of 0 the change applies at once. Otherwise the meshes turn on as a
            // fade-in starts and off only after a fade-out ends, so both fades stay visible.
            if (time == 0)
            {
                outerMat.SetFloat("_Fresnel_Mul", b ? 1 : 0);
                EnableMesh(b);
            }
            else
            {
                curTween = outerMat
                .DOFloat(b ? 1 : 0, "_Fresnel_Mul", time)
                .OnStart(()=> {
                    if (b) { EnableMesh(true); };
                })
                 .OnComplete(()=> {
                     if (!b) { EnableMesh(false); };
                 });
            }
            
        }

        private void EnableMesh(bool b)
        {
            SkinnedMeshRenderer[] arr =  transform.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (var item in arr)
            {
                item.enabled = b;
            }
        }
    }
}
