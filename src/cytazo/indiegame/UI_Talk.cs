/*
 * Shows the localized form of the text in the TalkData passed as the parameter, then hides itself
 * by invoking Hide after data.duration seconds.
 */
using UnityEngine;
using cytazo.indiegame;

namespace cytazo.indiegame
{
    public class TalkData
    {
        public string text;
        public float duration;
    }
    public class UI_Talk : UIBase
    {
        public UILabel content;
        protected override void OnShow()
        {
            base.OnShow();
            TalkData data = _parameterExtend as TalkData;
            content.text = UI_Localization.GetLocalText(data.text);
            Invoke("Hide", data.duration);
        }
    }
}
