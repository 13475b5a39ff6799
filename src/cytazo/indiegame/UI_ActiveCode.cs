/*
 * Activation-code dialog. Showing it turns on the blur and raises it from 0 to 0.5 over 1.5
 * unscaled seconds; hiding turns the blur off. Clicks are routed by object name through each
 * button's LineButton animation. Get-code opens a web page and quit reports false. Confirm sends
 * the typed code to the server and shows a result message for 2 seconds. Success reports true;
 * failure brings the dialog back.
 */
using UnityEngine;
using System;
using DG.Tweening;

namespace cytazo.indiegame
{
    public class UI_ActiveCode : UIBase
    {
        public UIInput uiInput;

        protected override void OnShow()
        {
            base.OnShow();

            // The blur component exists only once a follow camera has been created, so the dialog
            // works without one.
            if (RuntimeGlobalValue_C.BlurBox != null)
            {
                RuntimeGlobalValue_C.BlurBox.enabled = true;
                RuntimeGlobalValue_C.BlurBox.BlurSize = 0;
                DOTween.To(
              () =>
              {
                  return RuntimeGlobalValue_C.BlurBox.BlurSize;
              },
              (float x) => { RuntimeGlobalValue_C.BlurBox.BlurSize = x; },
              0.5f, 1.5f).SetUpdate(true);

            }

        }

        protected override void OnHide()
        {
            base.OnHide();
            if (RuntimeGlobalValue_C.BlurBox != null)
            {
                RuntimeGlobalValue_C.BlurBox.enabled = false;
            }
        }



        public override void OnClickEventEntry(GameObject clickedObj)
        {
            base.OnClickEventEntry(clickedObj);

            // The dialog must be shown with an Action<bool> parameter; quit and success call it
            // without a null check.
            Action<bool> callBack = _parameterExtend as Action<bool>;
            if (clickedObj.name == "GetCodeBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() =>
                {
                    // Opens the code page in the system browser; the dialog stays open.
                    Application.OpenURL("https://activation.example/article/code.html");
                });
            }
            else if (clickedObj.name == "QuitBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() =>
                {
                    callBack(false);
                    // Reports false before closing, so the caller learns no code was used.
                    MBSingleton<UIManager>.Instance.CloseUI<UI_ActiveCode>(true);
                });
            }
            else if (clickedObj.name == "ConfirmBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() =>
                {
                    MBSingleton<HttpCommunication>.Instance.UseActiveCode<HttpCommunication.ActiveInfo>(uiInput.value, (HttpCommunication.ActiveInfo data) =>
                    {
                        // Only the response code string "100" counts as success.
                        if (data != null && data.code == "100")
                        {
                            uiInput.value = null;
                            // Deactivates the dialog instead of closing it, so it stays loaded
                            // while the message is shown.
                            gameObject.SetActive(false);
                            MBSingleton<UIManager>.Instance.ShowUI<UI_ActiveCodeError>("#CodeOK");
                            // After 2 seconds, closes both the message and the dialog, then
                            // reports true to the caller.
                            MBSingleton<CustomerUpdateMono>.Instance.SetTimer(2, () =>
                            {
                                MBSingleton<UIManager>.Instance.CloseUI<UI_ActiveCodeError>(true);
                                MBSingleton<UIManager>.Instance.CloseUI<UI_ActiveCode>(true);
                                callBack(true);
                            }, false);

                        }
                        else
                        {
                            // Maps failures to messages: no response gives #CodeError2, code "108"
                            // gives #CodeError3, "101" gives #CodeError4, and any other code gives
                            // #CodeError1.
                            string tips = "#CodeError1";
                            if (data == null)
                            {
                                tips = "#CodeError2";
                            }
                            else if (data.code == "108")
                            {
                                tips = "#CodeError3";
                            }
                            else if (data.code == "101")
                            {
                                tips = "#CodeError4";
                            }

                            // Clears the typed code on failure too.
                            uiInput.value = null;
                            gameObject.SetActive(false);
                            MBSingleton<UIManager>.Instance.ShowUI<UI_ActiveCodeError>(tips);
                            MBSingleton<CustomerUpdateMono>.Instance.SetTimer(2, () =>
                            {
                                MBSingleton<UIManager>.Instance.CloseUI<UI_ActiveCodeError>(true);
                                // Reactivates the same dialog so another code can be entered.
                                gameObject.SetActive(true);
                            }, false);
                        }

                    });
                });


            }
            else if (clickedObj.name == "InputField")
            {

            }


        }

        void Update()
        {

        }
    }
}
