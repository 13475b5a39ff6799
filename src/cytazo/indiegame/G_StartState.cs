/*
 * On entry, shows the start menu and loops the UI music track; on exit, closes the menu and leaves
 * the music playing.
 */
namespace cytazo.indiegame
{
    public class G_StartState : G_BaseState
    {
        public G_StartState() : base()
        {

        }

        public override void Enter(GameFlow owner)
        {
            base.Enter(owner);
            MBSingleton<UIManager>.Instance.ShowUI<UI_StartMenu>();
            AssetPoolingBase<AudioAssetManager>.Instance.Play(SoundType.GetMusic(SoundType.MusicType.UI, SoundType.SoundGender.None), true);
        }

        public override void Exit(GameFlow owner)
        {
            base.Exit(owner);
            MBSingleton<UIManager>.Instance.CloseUI<UI_StartMenu>(false);
        }

    }
}
