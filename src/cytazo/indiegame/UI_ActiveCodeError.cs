/*
 * Message popup: if a parameter was passed, its string form is used as a localization key and the
 * result fills the title.
 */
using UnityEngine;
using DG.Tweening;

namespace cytazo.indiegame
{
    public class UI_ActiveCodeError : UIBase
    {
        public UILabel title;


        protected override void OnShow()
        {
            base.OnShow();

            if (_parameterExtend != null)
            {
                title.text = UI_Localization.GetLocalText(_parameterExtend.ToString());
            }


        }
    }
}
