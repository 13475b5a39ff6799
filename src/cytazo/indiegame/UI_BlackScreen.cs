/*
 * Full-screen fade controlled by a bool parameter. True starts opaque and fades to clear after a
 * 0.25-second delay; false starts clear and fades to opaque. Both take blackScreenTime, ignore
 * time scale, and hide the panel when done. Only the latest tween is kept and killed on re-show or
 * hide.
 */
using UnityEngine;
using DG.Tweening;

namespace cytazo.indiegame
{
    public class UI_BlackScreen : UIBase
    {
        public UITexture bg;


        Tweener curTween;

        protected override void OnShow()
        {
            base.OnShow();

            // Kills a fade still in progress so two tweens never drive alpha at once.
            if (curTween != null)
            {
                curTween.Kill();
            }
            // The parameter must be a boxed bool; showing with no parameter makes this cast throw.
            bool fadeOut = (bool)_parameterExtend;

            if (fadeOut)
            {
                bg.alpha = 1;
                curTween = DOTween.To(
              () => { return bg.alpha; },
              (float x) => { bg.alpha = x; },
              0, Singleton<GameSetting>.Instance.blackScreenTime).SetEase(Ease.Linear).SetDelay(0.25f).SetUpdate(true).OnComplete(
              () =>
              {
                  Hide();
              }
              );
            }
            else
            {
                bg.alpha = 0;
                curTween = DOTween.To(
               () => { return bg.alpha; },
               (float x) => { bg.alpha = x; },
               1, Singleton<GameSetting>.Instance.blackScreenTime).SetEase(Ease.Linear).SetUpdate(true).OnComplete(
               () =>
               {
                   Hide();
               }
               );
            }


        }

        protected override void OnHide()
        {
            base.OnHide();
            if (curTween != null)
            {
                curTween.Kill();
            }
        }
    }
}
