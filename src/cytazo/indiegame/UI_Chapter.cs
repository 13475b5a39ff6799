/*
 * Chapter title card. The static Show runs on a chapter's first level and picks the black or white
 * variant, once per saved key. OnShow builds one sequence: the background fades in, the line
 * fills, both titles grow, the card holds, then the panel fades and the UI unloads itself by type
 * name.
 */
using UnityEngine;
using DG.Tweening;

namespace cytazo.indiegame
{
    public class UI_Chapter : UIBase
    {
        public UILabel title1;
        public UILabel title2;

        public UISprite line;
        public UITexture bg;
        public UIPanel panel;
        Sequence sequence;
        protected override void OnShow()
        {
            base.OnShow();
            bg.alpha = 0;
            line.fillAmount = 0;
            // Titles start with y scale 0, collapsed, so DOScaleY can grow them to full height.
            title1.transform.localScale = new Vector3(1, 0, 1);
            title2.transform.localScale = new Vector3(1, 0, 1);

            int curChapter = (int)_parameterExtend;
            // For chapter 3 this gives the localized "#Chapter" text followed by " 3".
            title1.text = string.Format(UI_Localization.GetLocalText("#Chapter") + " {0}", curChapter);
            // Chapter numbers outside 1–6 leave title2 showing its previous text.
            switch (curChapter)
            {
                case 1:
                    title2.text = UI_Localization.GetLocalText("#Nascent");
                    break;
                case 2:
                    title2.text = UI_Localization.GetLocalText("#Exploring");
                    break;
                case 3:
                    title2.text = UI_Localization.GetLocalText("#Another");
                    break;
                case 4:
                    title2.text = UI_Localization.GetLocalText("#Lament");
                    break;
                case 5:
                    title2.text = UI_Localization.GetLocalText("#They");
                    break;
                case 6:
                    title2.text = UI_Localization.GetLocalText("#End");
                    break;

            }
            sequence = DOTween.Sequence();

            sequence.Append(DOTween.To(
               () => { return bg.alpha; },
               (float x) => { bg.alpha = x; },
               1, 0.5f).SetEase(Ease.Linear));

            sequence.Append(DOTween.To(
                  () => { return line.fillAmount; },
                  (float x) => { line.fillAmount = x; },
                  1, 0.5f).SetEase(Ease.Linear));
            sequence.Insert(1f, title1.transform.DOScaleY(1, 0.5f).SetEase(Ease.Linear));
            sequence.Insert(1f, title2.transform.DOScaleY(1, 0.5f).SetEase(Ease.Linear));
            // The interval is appended after the titles end, holding the card from 1.5 to 6.5 s;
            // the fade runs 6.5–7.0 s and the unload happens at 7.0 s.
            sequence.AppendInterval(5);
            sequence.Append(DOTween.To(
               () => { return panel.alpha; },
               (float x) => { panel.alpha = x; },
               0, 0.5f).SetEase(Ease.Linear));
            sequence.AppendCallback(() =>
            {
                // GetType().Name gives the variant's own name, such as UI_Chapter_Black, so the
                // shown variant is the one unloaded.
                MBSingleton<UIManager>.Instance.UnLoadUI(GetType().Name);
            });
        }

        protected override void OnHide()
        {
            base.OnHide();
            if (sequence != null)
            {
                sequence.Kill();
            }
        }
        public static void Show()
        {
            int curLevel = LevelManager.GetCurrentLevel();
            if (curLevel == 1)
            {
                // Every "Level" in the name becomes "Chapter", so a name like "Level-2-1" gives
                // the key "Chapter-2-1".
                string key = RuntimeGlobalValue.CurrentLevelName.Replace("Level", "Chapter");
                if (SaveDataHelper.GetBool(key))
                    return;
                int chapter = LevelManager.GetCurrentChapter();
                // Chapters 1, 3 and 6 use the black card; all other chapters use the white one.
                if (chapter == 1 || chapter == 3 || chapter == 6)
                {
                    MBSingleton<UIManager>.Instance.ShowUI<UI_Chapter_Black>(chapter);
                }
                else
                {
                    MBSingleton<UIManager>.Instance.ShowUI<UI_Chapter_White>(chapter);
                }
                // Saved after showing, so the card for this key never appears again.
                SaveDataHelper.SetBool(key, true);
            }
        }
    }
}
