/*
 * Loading panel whose label alpha fades to 0.2 and back in an endless 0.8-second linear yoyo while
 * shown. The stored tween is killed on hide, so it stops together with the panel.
 */
using DG.Tweening;
using UnityEngine;
using cytazo.indiegame;

namespace cytazo.indiegame
{
    public class UI_Loading : UIBase
    {
        public UILabel textLabel;
        private Tweener curTween;
        protected override void OnShow()
        {
            base.OnShow();
            curTween = DOTween.To(() => textLabel.alpha, x => textLabel.alpha = x, 0.2f, 0.8f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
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
