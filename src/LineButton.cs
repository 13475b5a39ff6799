/*
 * Plays a line animation on a button before its click action runs: the sprite fills over half a
 * second, fades out over half a second, then the callback runs and the sprite resets. A static
 * flag blocks clicks on every LineButton while any one is animating.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class LineButton : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by all instances; OnEnable and the end of the animation clear it.
    /// </summary>
    public static bool inWorking = false;

    public UISprite lineSprite;

    public bool showLineAtStart;

    private void OnEnable()
    {
        lineSprite.fillAmount = 0;
        lineSprite.alpha = 1;
        inWorking = false;
        // Buttons with this flag keep a full line and, in ClickButton, run the callback at once
        // with no animation.
        if (showLineAtStart) {
            lineSprite.fillAmount = 1;
        }
    }

    public void ClickButton(Action callBack)
    {
        if (showLineAtStart)
        {
            callBack();
            return;
        }
        if (inWorking)
        {
            return;
        }
        inWorking = true;
        // SetUpdate(true) runs both tweens on unscaled time, so they still play while
        // Time.timeScale is 0.
        DOTween.To(
            () => { return lineSprite.fillAmount; },
            (float x) => { lineSprite.fillAmount = x; },
            1, 0.5f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
            {
                DOTween.To(
           () => { return lineSprite.alpha; },
           (float x) => { lineSprite.alpha = x; },
           0, 0.5f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
           {
               callBack();
               lineSprite.fillAmount = 0;
               lineSprite.alpha = 1;
               inWorking = false;
           });
            });
    }
}
