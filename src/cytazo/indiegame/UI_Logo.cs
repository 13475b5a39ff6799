/*
 * Splash panel that runs one coroutine started on show: it fades a logo texture in over 1.5
 * seconds, holds it, fades it out over 1.5 seconds and then closes itself.
 */
using System.Collections;
using UnityEngine;
using cytazo.indiegame;

namespace cytazo.indiegame
{
    public class UI_Logo : UIBase
    {
        public UITexture logoLabel;
        protected override void OnShow()
        {
            base.OnShow();
            logoLabel.alpha = 0;
            StartCoroutine("OnLogo");
        }

        IEnumerator OnLogo()
        {
            yield return new WaitForEndOfFrame();
            var tween = UITweener.Begin<TweenAlpha>(logoLabel.gameObject, 1.5f);
            tween.from = 0;
            tween.to = 1;
            tween.PlayForward();
            // The 3 seconds count from the start of the fade-in, so after the 1.5-second fade the
            // logo stays at full alpha for about 1.5 seconds.
            yield return new WaitForSeconds(3);
            tween.PlayReverse();
            yield return new WaitForSeconds(1.5f);
            MBSingleton<UIManager>.Instance.CloseUI<UI_Logo>(true);
        }
    }
}
