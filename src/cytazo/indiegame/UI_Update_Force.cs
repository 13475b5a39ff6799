/*
 * Forced-update panel that shows the version result's tip text as its title. UpdateBtn opens the
 * download URL, and the click handler has no close action, so the panel stays open after the
 * button is pressed.
 */
using UnityEngine;
using cytazo.indiegame;

namespace cytazo.indiegame
{
    public class UI_Update_Force : UIBase
    {
        public UILabel title;
        HttpCommunication.VersionInfo.Result versionInfo;
        protected override void OnShow()
        {
            base.OnShow();
            versionInfo = _parameterExtend as HttpCommunication.VersionInfo.Result;
            // An empty or null tip keeps the title text from the scene.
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
        }
    }
}
