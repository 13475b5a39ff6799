/*
 * Speech bubbles. ShowText packs the text, target and duration into an object array and shows this
 * UI with it. Each OnShow clones the template label at the target's local position. Over a quarter
 * of the duration the clone slides to an offset and grows from zero. The clone is destroyed a full
 * duration after it finishes growing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace cytazo.indiegame
{
    public class UI_ChatBubbles : UIBase
    {
        public UILabel chatTemplate;


        List<UILabel> chatCache = new List<UILabel>();


        public static void ShowText(string text, Transform target, float duration = 0.2f)
        {
            // The duration argument is boxed as a float, which is the type OnShow's cast needs.
            object[] ps = new object[] { text, target, duration };
            MBSingleton<UIManager>.Instance.ShowUI<UI_ChatBubbles>(ps);
        }

        protected override void OnShow()
        {
            base.OnShow();

            // Array order must match ShowText: text first, then the Transform, then the float
            // duration.
            object[] ps = (object[])_parameterExtend;

            string _text = ps[0].ToString();
            Transform _target = ps[1] as Transform;
            float duration = (float)ps[2];


            GameObject clone = GameObject.Instantiate(chatTemplate.gameObject);

            clone.SetActive(true);

            clone.transform.parent = transform;
            clone.transform.localScale = Vector3.zero;
            clone.transform.localPosition = _target.localPosition;
            clone.GetComponent<UILabel>().text = _text;

            // The offset mirrors toward the screen centre: with the target at x 2 and y −1, it
            // becomes (−125, 50).
            Vector3 deltaOffset = new Vector3(125, -50, 0);
            if (_target.position.x > 0)
            {
                deltaOffset.x *= -1;
            }
            if (_target.position.y < 0)
            {
                deltaOffset.y *= -1;
            }
            // With the default 0.2 duration, the slide and the grow each take 0.05 seconds.
            TweenPosition.Begin(clone, duration * 0.25f, _target.localPosition + deltaOffset);

            TweenScale tween = UITweener.Begin<TweenScale>(clone, duration * 0.25f);

            tween.from = Vector3.zero;
            tween.to = Vector3.one;
            tween.SetOnFinished(new EventDelegate.Callback(() =>
            {
                // The destroy delay counts from the end of the grow, so a bubble lives about 1.25
                // times the duration.
                Destroy(clone, duration);

            }));

        }



        protected override void OnHide()
        {
            base.OnHide();
            // Destroys any cached labels that still exist when the panel hides.
            foreach (UILabel label in chatCache)
            {
                if (label != null)
                {
                    Destroy(label.gameObject);
                }
            }

        }
    }
}
