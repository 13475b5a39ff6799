/*
 * In-game HUD holding the action button, joystick, pause button and touch-control root, all driven
 * by events on UIManager.Event. Handlers are subscribed in Init and removed in Dispose. OnEvent
 * switches on the event id and uses the payload to show or hide controls, and MenuBtn opens the
 * pause menu.
 */
using DG.Tweening;
using UnityEngine;
using cytazo.indiegame;

namespace cytazo.indiegame
{
    public class UI_Main : UIBase
    {
        public ETCButton aBtn;
        public ETCJoystick joystick;
        public UIButton pauseBtn;
        public GameObject easyTouchRoot;

        protected override void Init()
        {
            base.Init();
            UIManager.Event.Subscribe((int)UIEvent.Event.ScreenIsBlack, OnEvent);
            UIManager.Event.Subscribe((int)UIEvent.Event.UserCanControl, OnEvent);
            UIManager.Event.Subscribe((int)UIEvent.Event.TransportStart, OnEvent);
            UIManager.Event.Subscribe((int)GameEvent.Event.UseGloomBackground, OnEvent);
            // The action button starts hidden and becomes visible only when UserCanControl arrives
            // with false.
            aBtn.visible = false;
        }

        protected override void Dispose()
        {
            // This list mirrors the four subscriptions in Init, so no handler stays registered
            // after the panel is disposed.
            UIManager.Event.Unsubscribe((int)UIEvent.Event.ScreenIsBlack, OnEvent);
            UIManager.Event.Unsubscribe((int)UIEvent.Event.UserCanControl, OnEvent);
            UIManager.Event.Unsubscribe((int)UIEvent.Event.TransportStart, OnEvent);
            UIManager.Event.Unsubscribe((int)GameEvent.Event.UseGloomBackground, OnEvent);
            base.Dispose();
        }

        /// <summary>
        /// Each subscribed event carries a bool payload, which its branch unboxes.
        /// </summary>
        void OnEvent(int eventType, object parma)
        {
            if (eventType == (int)MyEvent.Event.AboutPicture)
            {
                var msg = parma as MessageType;
                UI_ChatBubbles.ShowText(msg.Text, msg.Target, 1.5f);
                Debug.Log("message:" + parma.ToString());
            }
            else if (eventType == (int)GameEvent.Event.UseGloomBackground)
            {
                // A gloom value of true hides both the touch root and the pause button, as happens
                // while the pause menu or lose panel is shown.
                var param = (bool)parma;
                easyTouchRoot.SetActive(!param);
                pauseBtn.gameObject.SetActive(!param);
            }
            else if (eventType == (int)UIEvent.Event.ScreenIsBlack)
            {
                easyTouchRoot.SetActive(!(bool)parma);
            }
            else if (eventType == (int)UIEvent.Event.UserCanControl)
            {
                // The payload is inverted: true hides the action button and false shows it.
                aBtn.visible = !(bool)parma;
            }
            else if (eventType == (int)UIEvent.Event.TransportStart)
            {
                // While a transport runs (true), the pause button and joystick are hidden; false
                // restores both.
                var param = (bool)parma;
                if (param)
                {
                    pauseBtn.gameObject.SetActive(false);
                    joystick.gameObject.SetActive(false);
                }
                else
                {
                    pauseBtn.gameObject.SetActive(true);
                    joystick.gameObject.SetActive(true);
                }
            }
        }

        public override void OnClickEventEntry(GameObject clickedObj)
        {
            base.OnClickEventEntry(clickedObj);
            if (clickedObj.name == "MenuBtn")
            {
                MBSingleton<UIManager>.Instance.ShowUI<UI_PauseMenu>();
            }
        }
    }
}
