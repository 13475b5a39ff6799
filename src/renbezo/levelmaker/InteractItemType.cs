namespace renbezo.levelmaker
{
    /// <summary>
    /// 交互物类型: one value per &lt;Name&gt;_Control class, which ScenceInteractItem attaches, and
    /// per prefab Interact/&lt;Name&gt;, which InteractAssetManager pools.
    /// </summary>
    public enum InteractItemType
    {
        None,
        StartPoint,
        EndPoint,
        EndPoint2,
        StaffPoint,
        Wall,
        WallBase,
        NoBorderWall,
        SwitchBase,
        WallSwitch,
        ColorBox,
        ColorBoxSwitch,
        SlatesSwitch,
        StarSlates,
        Star,
        Star2,
        Water,
        HideArea,
        DynamicHideArea,
        Eye,
        EyeClosed,
        MusicBody,
        MusicBody_Gu,
        MusicBody_SanJiaoTie,
        MusicBody_ShuiQin,
        MusicBody_YuanHao,
        BodySwitch,
        Body,
        Body2,
        Mirror,
        CameraAnimation,
        EnemyBase,
        Enemy,
        Enemy_Aoe,
        Enemy_Invisible,
    }

    /// <summary>
    /// Ids on UIManager.Event that the items send.
    /// </summary>
    public class EventType
    {
        public const int EventA_Visible = UIEventId.ABLIITY_BUTTON;
    }
}
