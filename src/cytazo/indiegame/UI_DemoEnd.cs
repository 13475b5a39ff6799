/*
 * End-of-demo panel. On show it enables the shared camera blur and sets a localized title; on hide
 * it turns the blur off. QuitBtn passes false to the Action<bool> given as the show parameter and
 * then closes this panel.
 */
using DG.Tweening;
using UnityEngine;
using System;
using UnityCameraBlur;
using cytazo.indiegame;

namespace cytazo.indiegame
{
    public class UI_DemoEnd : UIBase
    {
        public UILabel title;
        protected override void OnShow()
        {
            base.OnShow();
            RuntimeGlobalValue_C.BlurBox.enabled = true;
            RuntimeGlobalValue_C.BlurBox.BlurSize = 0;
            // Grows the blur from 0 to 0.5 over 1.5 seconds; SetUpdate(true) runs the tween on
            // unscaled time, so it still animates when Time.timeScale is 0.
            DOTween.To(() => RuntimeGlobalValue_C.BlurBox.BlurSize, x => RuntimeGlobalValue_C.BlurBox.BlurSize = x, 0.5f, 1.5f).SetUpdate(true);
            title.text = UI_Localization.GetLocalText("#DemoEnd");
        }

        protected override void OnHide()
        {
            base.OnHide();
            RuntimeGlobalValue_C.BlurBox.enabled = false;
        }

        public override void OnClickEventEntry(GameObject clickedObj)
        {
            base.OnClickEventEntry(clickedObj);
            if (clickedObj.name == "QuitBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() => {
                    var callBack = _parameterExtend as Action<bool>;
                    callBack(false);
                    MBSingleton<UIManager>.Instance.CloseUI<UI_DemoEnd>(true);
                });
            }
        }
    }
}
