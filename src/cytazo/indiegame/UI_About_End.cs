/*
 * End credits. On show it fades the panel in over 3 seconds, waits 5 seconds, then scrolls the
 * content to y 9600 at staffSpeed. A coroutine then waits 6 seconds and until background music
 * stops, fades the panel out and hides it. Hiding sends the game flow back to Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace cytazo.indiegame
{
    public class UI_About_End : UIBase
    {

        public Transform content;
        public UIPanel panel;

        protected override void OnShow()
        {
            base.OnShow();
            panel.alpha = 0;
            DOTween.To(
            () => { return panel.alpha; },
            (float x) => { panel.alpha = x; },
            1, 3f).SetEase(Ease.Linear).OnComplete(() =>
            {
                content.transform.DOLocalMoveY(9600, Singleton<GameSetting>.Instance.staffSpeed).SetSpeedBased().SetEase(Ease.Linear).SetDelay(5).OnComplete(() =>
                {
                    StartCoroutine(OnCheckMusic());

                });
            });

            // Starts the end music right away, in parallel with the fade-in.
            UIManager.Event.Notify((int)UIManager.EUIType.UI_EndBGM, true);

        }
        IEnumerator OnCheckMusic()
        {
            yield return new WaitForSeconds(6);
            // Checks once per frame; it never ends while background music keeps playing.
            while (true)
            {
                yield return null;
                if (!AssetPoolingBase<AudioAssetManager>.Instance.IsPlayBackground)
                {
                    break;
                }
            }
            DOTween.To(
           () => { return panel.alpha; },
           (float x) => { panel.alpha = x; },
           0, 3).SetEase(Ease.Linear);
            // The 3-second delay matches the fade-out, so the panel is transparent when OnHide
            // switches state.
            Invoke("Hide", 3);
        }
        protected override void OnHide()
        {
            base.OnHide();
            GameFlow.Instance.SwicthTo((int)GameState.Init);
        }
    }
}
