/*
 * Confirmation panel that returns the player's choice through the Action<bool> passed as its show
 * parameter: RestartBtn passes true and QuitBtn passes false. Either way it then closes itself and
 * sends UseNomalBackground false, which makes UI_StartMenu show its girl object again.
 */
using DG.Tweening;
using UnityEngine;
using System;
using cytazo.indiegame;

namespace cytazo.indiegame
{
    public class UI_Restart : UIBase
    {
        public override void OnClickEventEntry(GameObject clickedObj)
        {
            base.OnClickEventEntry(clickedObj);
            // Cast once per click and invoked only inside the button callbacks.
            Action<bool> callBack = _parameterExtend as Action<bool>;
            if (clickedObj.name == "RestartBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() => {
                    callBack(true);
                    MBSingleton<UIManager>.Instance.CloseUI<UI_Restart>(true);
                    UIManager.Event.Notify((int)UIEvent.Event.UseNomalBackground, false);
                });
            }
            else if (clickedObj.name == "QuitBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() => {
                    callBack(false);
                    MBSingleton<UIManager>.Instance.CloseUI<UI_Restart>(true);
                    UIManager.Event.Notify((int)UIEvent.Event.UseNomalBackground, false);
                });
            }
        }
    }
}
