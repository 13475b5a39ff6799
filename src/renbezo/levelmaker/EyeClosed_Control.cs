using System.Collections;
using System.Globalization;
using UnityEngine;

namespace renbezo.levelmaker
{
    /// <summary>
    /// Closed eye opened by sounds; it plays frames 0 to 7 and closes after simpleData seconds, or
    /// stays open if that is 0 or fails to parse.
    /// </summary>
    public class EyeClosed_Control : Eye_Control
    {
        private bool isOpened;
        private Coroutine closeTimer;
        
        private float eyeOpenTime;

        private float frameMin = 0;
        private float frameMax = 7;

        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);
            eyeMat.SetFloat("_Frame", frameMin);
            eyeMat.SetFloat("_Ani_Switch", 0);
            isOpened = false;
            closeTimer = null;
            float.TryParse(item.InnerData.simpleData, NumberStyles.Float, CultureInfo.InvariantCulture, out eyeOpenTime);
        }

        public void Open()
        {
            // The eye counts as opened from the start of its opening, so a second Open starts no
            // second animation; during a close it opens again from the frame reached.
            if (!isOpened)
            {
                isOpened = true;
                StartCoroutine(OnEyeAnim(eyeMat.GetFloat("_Frame"), frameMax, GameSetting.Instance.eyeAnimTime));
            }

            // Each Open restarts the close timer, so repeated sounds keep the eye open longer;
            // stopping the timer also stops a close animation under way.
            if (closeTimer != null)
            {
                StopCoroutine(closeTimer);
                closeTimer = null;
            }
            
            if (eyeOpenTime != 0)
            {
                closeTimer = StartCoroutine(OnCloseEye(eyeOpenTime));
            }
        }

        /// <summary>
        /// Lerp clamps t to 1, so the loop ends once value reaches toV exactly; a zero duration
        /// ends it in one frame.
        /// </summary>
        IEnumerator OnEyeAnim(float fromV, float toV, float duration, System.Action callBack = null)
        {
            float t = 0;
            float value = fromV;
            eyeMat.SetFloat("_Ani_Switch", 0);
            while (value != toV)
            {
                t += Time.unscaledDeltaTime / duration;
                value = Mathf.Lerp(fromV, toV, t);
                eyeMat.SetFloat("_Frame", value);
                yield return null;
            }
            if (toV == frameMax)
            {
                eyeMat.SetFloat("_Ani_Switch", 1);
                isOpened = true;
            }
            else if(toV == frameMin)
            {
                eyeMat.SetFloat("_Ani_Switch", 0);
                isOpened = false;
            }
            
            if (callBack != null)
            {
                callBack();
            }
            
        }


        IEnumerator OnCloseEye(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);

            isOpened = false;
            yield return OnEyeAnim(frameMax, frameMin, 1f);
        }
    }
}
