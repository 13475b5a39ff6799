/*
 * Game-over panel that blurs the camera and raises UseGloomBackground while shown, then turns both
 * off on hide. RestartBtn reloads the map through GameFlow with the Restart entry type, and
 * QuitBtn switches back to the start process. Both actions run only through the button's
 * ClickButton callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityCameraBlur;
using cytazo.indiegame;

namespace cytazo.indiegame
{
    public class UI_Lose : UIBase
    {
        public UILabel resultLabel;
        protected override void OnShow()
        {
            base.OnShow();
            RuntimeGlobalValue_C.BlurBox.enabled = true;
            RuntimeGlobalValue_C.BlurBox.BlurSize = 0;
            // The blur grows from 0 to 0.5 over 1.5 seconds on unscaled time.
            DOTween.To(() => RuntimeGlobalValue_C.BlurBox.BlurSize, x => RuntimeGlobalValue_C.BlurBox.BlurSize = x, 0.5f, 1.5f).SetUpdate(true);
            // UI_Main hides its touch controls and pause button while this flag is true.
            UIManager.Event.Notify((int)GameEvent.Event.UseGloomBackground, true);
        }

        protected override void OnHide()
        {
            base.OnHide();
            RuntimeGlobalValue_C.BlurBox.enabled = false;
            UIManager.Event.Notify((int)GameEvent.Event.UseGloomBackground, false);
        }

        public override void OnClickEventEntry(GameObject clickedObj)
        {
            base.OnClickEventEntry(clickedObj);
            if (clickedObj.name == "RestartBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() => {
                    GameFlow.Instance.SwicthTo(GameFlow.GameProccess.FirstLoadMap, GameParam.GetParam(GameParam.EEnterType.Restart));
                });
            }
            else if (clickedObj.name == "QuitBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() => {
                    GameFlow.Instance.SwicthTo(GameFlow.GameProccess.Start);
                });
            }
        }
    }
}
