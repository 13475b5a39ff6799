/*
 * Warning splash that runs the same sequence as the logo panel, but on a label: fade in over 1.5
 * seconds, hold, fade out, then close itself from a coroutine started on show.
 */
using System.Collections;
using UnityEngine;
using cytazo.indiegame;

namespace cytazo.indiegame
{
    public class UI_Logo_Warning : UIBase
    {
        public UILabel logoLabel;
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
            // The 3 seconds count from the start of the fade-in, which leaves about 1.5 seconds at
            // full alpha.
            yield return new WaitForSeconds(3);
            tween.PlayReverse();
            yield return new WaitForSeconds(1.5f);
            MBSingleton<UIManager>.Instance.CloseUI<UI_Logo_Warning>(true);
        }
    }
}
