/*
 * Runs the gameplay state. SendParam stores a GameParam naming the level and entry type, and must
 * run before OnAutoStep, which reads it throughout. The coroutine loads the scene, resets
 * per-level save data when the level changes, loads the interactables, picks the music, and then
 * hands off to the story system, which creates the player. Exit undoes a run: it destroys the
 * player and follow camera, clears the interactables and unloads the scene named by
 * RuntimeGlobalValue.CurrentLevelName.
 */
using System.Collections;
using UnityEngine;
using renbezo.levelmaker;

namespace cytazo.indiegame
{
    public class G_GamingState : G_BaseState
    {
        GameParam gameParam;

        public G_GamingState() : base()
        {

        }

        override public void SendParam(object param)
        {
            base.SendParam(param);

            var p = param as GameParam;

            // A Restart param may carry no level name, so it takes the name from the previous
            // param and the same level is reloaded; on the first call gameParam is null and the
            // given name is kept.
            if (p.EnterType == GameParam.EEnterType.Restart && gameParam != null)
            {
                p.LevelName = gameParam.LevelName;
            }

            gameParam = p;
        }

        protected override IEnumerator OnAutoStep(GameFlow owner)
        {
            //等待资源加载
            MBSingleton<UIManager>.Instance.ShowUI<UI_Loading>();
            MBSingleton<UIManager>.Instance.CloseAllUI(true, typeof(UI_Loading).Name);

            // The seed is the current UTC second times its millisecond; second 12 and millisecond
            // 345 give 4140.
            Random.InitState(System.DateTime.UtcNow.Second * System.DateTime.UtcNow.Millisecond);

            yield return MBSingleton<AssetLoader>.Instance.LoadScene(gameParam.LevelName);

            AssetPoolingBase<EffectAssetManager>.Instance.InitPool(1);

            RuntimeGlobalValue.CurrentLevelName = gameParam.LevelName;

            ISDK.Instance.StartLevel(RuntimeGlobalValue.CurrentLevelName);

            // The save entry keyed by this level's name is deleted only when the level differs
            // from the last one played, so a restart or re-entry of the same level keeps its saved
            // data.
            if (SaveDataHelper.GetString(SaveDataKeys.LastPlayLevel, string.Empty) != RuntimeGlobalValue.CurrentLevelName)
            {
                SaveDataHelper.SetString(SaveDataKeys.LastPlayLevel, RuntimeGlobalValue.CurrentLevelName);
                SaveDataHelper.DeleteKey(RuntimeGlobalValue.CurrentLevelName);
                Debug.LogWarning("level data clear!");
            }

            MBSingleton<ScenceInteractObjectManager>.Instance.SetVisible(true);

            GlobalEvent.Instance.Notify(GlobalEventKey_C.LoadInteractObjects, gameParam.ConfigName);

            //audio
            if (gameParam.LevelName.StartsWith("Level-6"))
            {
                AssetPoolingBase<AudioAssetManager>.Instance.Play(SoundType.GetMusic(SoundType.MusicType.End, SoundType.SoundGender.None));
            }
            else
            {
                // Takes the single character after "Level-" as the chapter: "Level-3-2" gives "3"
                // and the track "closer_chapter3".
                string idx = gameParam.LevelName.Substring(6, 1);
                string music = SoundType.GetMusic("closer_chapter" + idx, SoundType.SoundGender.None);

                // Within one chapter the track keeps playing across levels; it is stopped and
                // replayed only when it is not already playing, or on a Restart.
                if (!AssetPoolingBase<AudioAssetManager>.Instance.IsPlaying("closer_chapter" + idx) || gameParam.EnterType == GameParam.EEnterType.Restart)
                {
                    AssetPoolingBase<AudioAssetManager>.Instance.Stop();
                    AssetPoolingBase<AudioAssetManager>.Instance.Play(music, true);
                }
            }


            yield return new WaitForSeconds(1f);

            MBSingleton<UIManager>.Instance.CloseUI<UI_Loading>(false);


            LightTools.SetLightEffect();
            MBSingleton<StoryManager>.Instance.Init(gameParam.LevelName);
            UI_Chapter.Show();
            // The main UI and the player are created only when the level-begin story finishes, or
            // at once when there is no such story or it was already seen.
            MBSingleton<StoryManager>.Instance.Trigger(renbezo.storymaker.TriggerType.LevelBegin, () =>
            {
                MBSingleton<UIManager>.Instance.ShowUI<UI_Main>();

                var obj = AssetPoolingBase<PlayerAssetManager>.Instance.CreateLocalPlayer("Girl",
                    typeof(PawnSimple),
                    typeof(ScenceInteractReceiver),
                    typeof(PathFinding),
                    typeof(PlayerBehaviour)
                    );
                RuntimeGlobalValue_C.CharacterBaseNodeObj = obj;

                // On Level-3-2, until the activation flag is saved, an activation-code dialog
                // opens after a 0.1 second timer; a true result saves the flag and clears the tip,
                // and false sends the flow back to the begin state.
                if (RuntimeGlobalValue.CurrentLevelName == "Level-3-2" && !SaveDataHelper.GetBool("UsedAcitveCode", false))
                {
                    UIManager.Event.Notify(UIEventId.B_TIP, true);
                    MBSingleton<CustomerUpdateMono>.Instance.SetTimer(0.1f, () =>
                    {
                        System.Action<bool> callback = (b) =>
                        {
                            if (b)
                            {
                                SaveDataHelper.SetBool("UsedAcitveCode", true);
                                UIManager.Event.Notify(UIEventId.B_TIP, false);
                            }
                            else
                            {
                                GameFlow.Instance.SwicthTo(UIData.BeginId);
                            }
                        };
                        MBSingleton<UIManager>.Instance.ShowUI<UI_ActiveCode>(callback);

                    });
                }
            });

        }

        public override void Exit(GameFlow owner)
        {
            base.Exit(owner);
            GameObject.Destroy(RuntimeGlobalValue_C.CharacterBaseNodeObj);
            GameObject.Destroy(RuntimeGlobalValue_C.FollowCameraObj);

            MBSingleton<ScenceInteractObjectManager>.Instance.Clear();
            MBSingleton<AssetLoader>.Instance.UnLoadScene(RuntimeGlobalValue.CurrentLevelName);
            MBSingleton<UIManager>.Instance.CloseAllUI(true);
        }

        public override void Run(GameFlow owner)
        {
            base.Run(owner);
        }

    }
}
