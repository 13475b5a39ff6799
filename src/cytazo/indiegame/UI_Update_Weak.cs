/*
 * Optional-update panel that shows the version result's tip text. The player can open the download
 * URL with UpdateBtn or dismiss the panel with CancelBtn. Unlike UI_Update_Force it can close
 * itself, though opening the URL leaves it open.
 */
using UnityEngine;
using cytazo.indiegame;

namespace cytazo.indiegame
{
    public class UI_Update_Weak : UIBase
    {
        public UILabel title;
        HttpCommunication.VersionInfo.Result versionInfo;
        protected override void OnShow()
        {
            base.OnShow();
            // The result is kept in a field because the click callback reads its download_url
            // later.
            versionInfo = _parameterExtend as HttpCommunication.VersionInfo.Result;
            if (!string.IsNullOrEmpty(versionInfo.tiptxt))
            {
                title.text = versionInfo.tiptxt;
            }
        }

        protected override void OnHide()
        {
            base.OnHide();
        }

        public override void OnClickEventEntry(GameObject clickedObj)
        {
            base.OnClickEventEntry(clickedObj);
            if (clickedObj.name == "UpdateBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() => {
                    Application.OpenURL(versionInfo.download_url);
                });
            }
            else if (clickedObj.name == "CancelBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() => {
                    MBSingleton<UIManager>.Instance.CloseUI<UI_Update_Weak>(true);
                });
            }
        }
    }
}
