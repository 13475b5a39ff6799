/*
 * Options panel that replaces the pause menu while open: it hides the UI_PauseMenu object on show
 * and reactivates it on hide. Each toggle object is active while its setting is on, that is, while
 * the saved MusicOff or SoundOff flag is false. Clicking a button flips the saved flag and the
 * toggle, and the music button also pauses or resumes background audio.
 */
using DG.Tweening;
using UnityEngine;
using cytazo.indiegame;

namespace cytazo.indiegame
{
    public class UI_Option : UIBase
    {
        public GameObject musicToggle;
        public GameObject soundToggle;
        protected override void OnShow()
        {
            base.OnShow();
            musicToggle.SetActive(!SaveDataHelper.GetBool(SaveDataKeys.MusicOff, false));
            soundToggle.SetActive(!SaveDataHelper.GetBool(SaveDataKeys.SoundOff, false));
            MBSingleton<UIManager>.Instance.GetUI("UI_PauseMenu").gameObject.SetActive(false);
        }

        protected override void OnHide()
        {
            base.OnHide();
            MBSingleton<UIManager>.Instance.GetUI("UI_PauseMenu").gameObject.SetActive(true);
        }

        public override void OnClickEventEntry(GameObject clickedObj)
        {
            base.OnClickEventEntry(clickedObj);
            if (clickedObj.name == "BackBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() => {
                    MBSingleton<UIManager>.Instance.CloseUI<UI_Option>(true);
                });
            }
            else if (clickedObj.name == "MusicBtn")
            {
                bool status = SaveDataHelper.GetBool(SaveDataKeys.MusicOff, false);
                SaveDataHelper.SetBool(SaveDataKeys.MusicOff, !status);
                // status holds the old MusicOff value. If music was off (true), the toggle turns
                // on and background audio is unpaused.
                musicToggle.SetActive(status);
                AssetPoolingBase<AudioAssetManager>.Instance.PauseBackground = !status;
            }
            else if (clickedObj.name == "SoundBtn")
            {
                bool status = SaveDataHelper.GetBool(SaveDataKeys.SoundOff, false);
                SaveDataHelper.SetBool(SaveDataKeys.SoundOff, !status);
                soundToggle.SetActive(status);
            }
        }
    }
}
