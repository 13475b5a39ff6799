/*
 * Makes a hiding area fade in and out on a timer, and it hides a unit inside only while its
 * materials are faded in. Begin reads four comma-separated timings and collects the materials of
 * active child renderers. It sets their _TintColor alpha to zero and starts a DOTween loop on each
 * material that fades to 0.5, waits, fades to 0, waits and repeats. Only the first material's
 * tween toggles isShowing and updates the unit recorded by TriggerIn. End kills every material
 * tween and clears the alpha.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using DG.Tweening;
using cytazo.indiegame;

namespace renbezo.levelmaker
{
    public class DynamicHideArea_Control : HideArea_Control
    {
        /// <summary>
        /// Starts true, so a unit that enters before the first fade-in is hidden at once.
        /// </summary>
        private bool isShowing = true;

        private float beginTime;
        private float stayTime = 4f;
        private float hideTime = 1f;
        private float animTime = 1f;
        private const float minValue = 0;
        const float maxValue = 0.5f;
        UnitBehaviour ub_last;

        List<Material> matList = new List<Material>();
        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);
            // Expects at least four fields: beginTime, stayTime, hideTime and animTime, e.g.
            // "2,4,1,1". A field that fails to parse leaves its value at 0, replacing the default.
            string[] strs = ownerSII.InnerData.simpleData.Split(',');
            float.TryParse(strs[0], NumberStyles.Float, CultureInfo.InvariantCulture, out beginTime);
            float.TryParse(strs[1], NumberStyles.Float, CultureInfo.InvariantCulture, out stayTime);
            float.TryParse(strs[2], NumberStyles.Float, CultureInfo.InvariantCulture, out hideTime);
            float.TryParse(strs[3], NumberStyles.Float, CultureInfo.InvariantCulture, out animTime);
            OnBegin();
        }

        void OnBegin()
        {
            Debug.Log("DynamicHideArea_Control begion:" + beginTime);
            matList.Clear();
            Renderer[] rs = GetComponentsInChildren<Renderer>(false);
            foreach (var item in rs)
            {
                Material[] mats = item.materials;
                foreach (var mat in mats)
                {
                    matList.Add(mat);
                }
            }

            ResetColor();

            for (int i = 0; i < matList.Count; i++)
            {
                // Only index 0 gets first = true, so state changes happen once per cycle rather
                // than once per material.
                AlphaAnim(matList[i], maxValue, beginTime, i == 0);
            }
        }
        void ResetColor()
        {
            foreach (var item in matList)
            {
                Color c = item.GetColor("_TintColor");
                c.a = 0;
                item.SetColor("_TintColor", c);
            }
        }

        void AlphaAnim(Material mat, float toAlpha, float delay, bool first)
        {
            mat.DOFade(toAlpha, "_TintColor", animTime).SetEase(Ease.Linear).SetDelay(delay).OnStart(() =>
            {
                if (first && toAlpha == minValue)//显示
                {
                    isShowing = false;
                    LoseHide(ub_last, true);
                }
            }).OnComplete(() =>
            {
                // Each completed fade schedules the opposite fade: after reaching 0.5 it waits
                // stayTime, and after reaching 0 it waits hideTime. With "2,4,1,1" the fade-in
                // runs from 2 to 3 s and hiding starts at 3 s. The fade-out starts at 7 s and
                // hiding is lost, alpha reaches 0 at 8 s, and the next fade-in runs from 9 to 10
                // s.
                AlphaAnim(mat, toAlpha == maxValue ? minValue : maxValue, toAlpha == maxValue ? stayTime : hideTime, first);
                if (first && toAlpha == maxValue)//隐藏
                {
                    isShowing = true;
                    LoseHide(ub_last, false);
                }
            });
        }

        public override void End()
        {
            base.End();
            foreach (var item in matList)
            {
                // Kills the tweens whose target is this material without completing them, so no
                // OnComplete schedules a new fade.
                DG.Tweening.DOTween.Kill(item, false);
            }
            ResetColor();
        }

		public override void TriggerIn(UnitBehaviour ub)
		{
            ub_last = ub;
            // Does not call base.TriggerIn. The unit is hidden or exposed according to the current
            // phase and is remembered so that later phase changes apply to it.
            if (isShowing)//隐藏中//1透明 0为显示
            {
                LoseHide(ub, false);
            }
            else
            {
                //让它失去隐藏效果
                LoseHide(ub, true);
            }
        }

		public override void TriggerOut(UnitBehaviour ub)
		{
			base.TriggerOut(ub);
            // Clearing ub_last keeps later phase changes from affecting a unit that has left,
            // because LoseHide returns early on null.
            ub_last = null;
        }

        void LoseHide(UnitBehaviour ub, bool b)
        {
            if(ub == null)
            {
                return;
            }
            // true removes hiding: it turns the foot effect back on, sets the LocalPlayer layer
            // and disables the inherited obstacle; false does the reverse.
            if(b)
            {
                ub.GetComponentInChildren<FootEffectControl>().disableEffect = false;
                ub.gameObject.layer = LayerDefine.LocalPlayer;
                obstacle.enabled = false;
            }
            else
            {
                ub.GetComponentInChildren<FootEffectControl>().disableEffect = true;
                ub.gameObject.layer = LayerDefine.HideArea;
                obstacle.enabled = true;
            }
        }
    }

}
