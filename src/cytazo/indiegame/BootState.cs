/*
 * Defines the boot states of the game flow. G_BootState's coroutine shows three logo screens in
 * turn, waiting for each to stop showing. Outside the editor it checks the app install and halts
 * for good if that check fails. It then asks the server for the app version and waits for the
 * reply and any update dialog. Finally it initializes DOTween and the asset pools, loads
 * GameSetting and switches to START.
 */
using UnityEngine;
using FSM;
using System.Collections;
using DG.Tweening;
using cytazo.indiegame;
using renbezo.levelmaker;
using AppCheck;

namespace cytazo.indiegame
{
    /// <summary>
    /// Registered under DUMMY. Entering it runs only the base coroutine, which yields one frame.
    /// </summary>
    public   class G_DummyState : G_BaseState
    {

    }

    public class G_BootState : G_BaseState
    {
        protected override IEnumerator OnAutoStep(GameFlow owner)
        {
            // Each wait ends when the UI stops showing or is destroyed, because Unity's object
            // check treats a destroyed object as false.
            UIBase logo = MBSingleton<UIManager>.Instance.ShowUI<UI_Logo_Warning>();
            while (logo && logo.IsShowing) yield return null;

            logo = MBSingleton<UIManager>.Instance.ShowUI<UI_Logo>();
            while (logo && logo.IsShowing) yield return null;

            logo = MBSingleton<UIManager>.Instance.ShowUI<UI_Logo_CyreRio>();
            while (logo && logo.IsShowing) yield return null;

            if (!Application.isEditor)
            {
                CheckApkInstallResult result = CheckApkInstall.checkIsInstall("YOUR_APP_ID");
                if (result.status == Status.NotInstallError || result.status == Status.UnExpected)
                {
                    result.msg = System.Uri.UnescapeDataString(result.msg);
                    Debug.Log(string.Format("CheckApkInstall status:{0} ,msg:{1} ,link:{2}", result.status, result.msg, result.link));
                    MBSingleton<UIManager>.Instance.ShowUI<UI_CheckInstall>(result);

                    // On failure the coroutine never finishes, so the flow stays in boot with the
                    // check UI shown until the state is exited.
                    while (true)
                    {
                        yield return null;
                    }
                }
            }

            // Stays true until the version callback runs. If the callback never runs, the wait
            // below never ends.
            bool checkVersion = true;
            MBSingleton<HttpCommunication>.Instance.GetAppVersion<HttpCommunication.VersionInfo>((data) =>
            {
                checkVersion = false;

                // A prompt appears only for code "100" with NeedUpdate set and force_update other
                // than "-1". "1" shows the forced dialog, "2" the weak one, and any other value
                // shows nothing.
                if (data != null && data.code == "100" && data.result.NeedUpdate && data.result.force_update != "-1")
                {
                    data.result.tiptxt = System.Uri.UnescapeDataString(data.result.tiptxt);

                    if (data.result.force_update == "1")
                    {
                        MBSingleton<UIManager>.Instance.ShowUI<UI_Update_Force>(data.result);
                    }
                    else if (data.result.force_update == "2")
                    {
                        MBSingleton<UIManager>.Instance.ShowUI<UI_Update_Weak>(data.result);
                    }
                }
            });

            // Waits for the server reply and then for either update dialog to close.
            while (checkVersion || MBSingleton<UIManager>.Instance.IsShowing<UI_Update_Force>() || MBSingleton<UIManager>.Instance.IsShowing<UI_Update_Weak>())
            {
                yield return null;
            }

            DG.Tweening.DOTween.Init();

            // The pools are created one per frame.
            AssetPoolingBase<AudioAssetManager>.Instance.InitPool(5);
            yield return null;
            AssetPoolingBase<EffectAssetManager>.Instance.InitPool(1);
            yield return null;
            AssetPoolingBase<InteractAssetManager>.Instance.InitPool(1);
            yield return null;

            // Settings are loaded only here, just before leaving boot.
            Singleton<GameSetting>.Instance.Load();

            GameFlow.Instance.SwicthTo((int)ECODE.START);
        }
    }
}
