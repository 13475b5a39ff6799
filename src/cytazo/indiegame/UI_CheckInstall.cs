/*
 * Shows the result of an install check, passed in as the panel parameter. The result's message
 * becomes the title, and the button label depends on the status. Pressing GoBtn opens the result's
 * link when the status is NotInstallError, then quits the application in every case, so this panel
 * never returns to the game.
 */
using UnityEngine;
using cytazo.indiegame;

namespace cytazo.indiegame
{
    public class UI_CheckInstall : UIBase
    {
        public UILabel title;
        public UILabel buttonText;
        AppCheck.CheckApkInstallResult resultInfo;
        protected override void OnShow()
        {
            base.OnShow();
            resultInfo = _parameterExtend as AppCheck.CheckApkInstallResult;
            // A null or empty message keeps the title text already set in the scene; statuses
            // other than the two below likewise keep the scene's button text.
            if (!string.IsNullOrEmpty(resultInfo.msg))
            {
                title.text = resultInfo.msg;
            }
            if (resultInfo.status == AppCheck.Status.UnExpected)
            {
                buttonText.text = "退出";
            }
            else if (resultInfo.status == AppCheck.Status.NotInstallError)
            {
                buttonText.text = "前往下载";
            }
        }

        protected override void OnHide()
        {
            base.OnHide();
        }

        public override void OnClickEventEntry(GameObject clickedObj)
        {
            base.OnClickEventEntry(clickedObj);
            if (clickedObj.name == "GoBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() => {
                    if (resultInfo.status == AppCheck.Status.NotInstallError)
                    {
                        Application.OpenURL(resultInfo.link);
                    }
                    Application.Quit();
                });
            }
        }
    }
}
