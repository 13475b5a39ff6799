/*
 * Pause overlay. Showing it freezes the game with Time.timeScale 0, scales audio to 0, starts the
 * camera blur and raises UseGloomBackground; hiding it reverses each of these. Resume closes the
 * panel and so runs that hide, Restart and Quit go through GameFlow, and Option opens UI_Option,
 * which deactivates this object while it is open.
 */
using DG.Tweening;
using UnityEngine;
using UnityCameraBlur;
using System.Collections.Generic;
using cytazo.indiegame;

namespace cytazo.indiegame
{
    public class UI_PauseMenu : UIBase
    {
        public UIGrid grid;
        public List<GameObject> btnList = new List<GameObject>();
        protected override void OnShow()
        {
            base.OnShow();
            // With timeScale at 0, scaled-time tweens and waits stall, which is why the blur tween
            // below uses SetUpdate(true).
            Time.timeScale = 0;
            AssetPoolingBase<AudioAssetManager>.Instance.SetScale(0, true);
            RuntimeGlobalValue_C.BlurBox.enabled = true;
            RuntimeGlobalValue_C.BlurBox.BlurSize = 0;
            DOTween.To(() => RuntimeGlobalValue_C.BlurBox.BlurSize, x => RuntimeGlobalValue_C.BlurBox.BlurSize = x, 0.5f, 1.5f).SetUpdate(true);
            // UI_Main hides its touch controls and pause button in response.
            UIManager.Event.Notify((int)GameEvent.Event.UseGloomBackground, true);
        }

        protected override void OnHide()
        {
            base.OnHide();
            // Resets to a fixed 1, not to whatever scale was in effect before the pause.
            Time.timeScale = 1;
            AssetPoolingBase<AudioAssetManager>.Instance.SetScale(1, true);
            RuntimeGlobalValue_C.BlurBox.enabled = false;
            UIManager.Event.Notify((int)GameEvent.Event.UseGloomBackground, false);
        }

        public override void OnClickEventEntry(GameObject clickedObj)
        {
            base.OnClickEventEntry(clickedObj);
            if (clickedObj.name == "ResumeBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() => {
                    // Closing runs OnHide, which unfreezes time and audio and removes the blur.
                    MBSingleton<UIManager>.Instance.CloseUI<UI_PauseMenu>(true);
                });
            }
            else if (clickedObj.name == "RestartBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() => {
                    GameFlow.Instance.SwicthTo(GameFlow.GameProccess.FirstLoadMap, GameParam.GetParam(GameParam.EEnterType.Restart));
                });
            }
            else if (clickedObj.name == "OptionBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() => {
                    MBSingleton<UIManager>.Instance.ShowUI<UI_Option>();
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
