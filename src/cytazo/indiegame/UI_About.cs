/*
 * Credits panel. On show it stops any tween still running on the content, resets the content to
 * the origin, and scrolls it up to y 9600. Any click hides the panel and sends false to UI_BGM.
 */
using UnityEngine;
using DG.Tweening;

namespace cytazo.indiegame
{
    public class UI_About : UIBase
    {

        public Transform content;

        protected override void OnShow()
        {
            base.OnShow();

            DOTween.Kill(content.transform);
            content.transform.localPosition = Vector3.zero;
            // SetSpeedBased makes staffSpeed a speed in units per second, not a duration.
            content.transform.DOLocalMoveY(9600, Singleton<GameSetting>.Instance.staffSpeed).SetSpeedBased().SetEase(Ease.Linear);
        }
        public override void OnClickEventEntry(GameObject clickedObj)
        {
            base.OnClickEventEntry(clickedObj);
            Hide();
            UIManager.Event.Notify((int)UIManager.EUIType.UI_BGM, false);
        }



    }
}
