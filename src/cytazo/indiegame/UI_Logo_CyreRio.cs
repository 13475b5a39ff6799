/*
 * Startup splash that plays Startup.mp4 from the streaming assets folder on the attached
 * VideoPlayer. It closes itself after a fixed 4 seconds, whatever the video's length. The
 * foreground object stays active until the player reports that playback has started.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using cytazo.indiegame;

namespace cytazo.indiegame
{
    public class UI_Logo_CyreRio : UIBase
    {
        public GameObject foreground;
        protected override void OnShow()
        {
            base.OnShow();
            var videoPlayer = GetComponent<VideoPlayer>();
            videoPlayer.url = Application.streamingAssetsPath + "/Startup.mp4";
            videoPlayer.aspectRatio = VideoAspectRatio.FitVertically;
            videoPlayer.started += VideoPlayer_started;
            StartCoroutine("OnLogo");
        }

        void VideoPlayer_started(VideoPlayer source)
        {
            // Unsubscribing here means each subscription made in OnShow fires at most once.
            source.started -= VideoPlayer_started;
            foreground.SetActive(false);
        }

        IEnumerator OnLogo()
        {
            yield return new WaitForSeconds(4f);
            MBSingleton<UIManager>.Instance.CloseUI<UI_Logo_CyreRio>(true);
        }
    }
}
