namespace renbezo.storymaker
{
    /// <summary>
    /// What starts a story: the player entering its box, the level's start or its end.
    /// </summary>
    public enum TriggerType
    {
        Position,
        LevelBegin,
        LevelEnd,
    }

    public enum ExecutorState
    {
        Ready,
        Started,
        Complete,
        None,
    }

    /// <summary>
    /// None: the action's work ends with its duration. Loop: an animation or a sound goes on
    /// looping until the story ends.
    /// </summary>
    public enum SMLoopType
    {
        None,
        Loop,
    }

    /// <summary>
    /// Where the talk box stands: UI_Talk has one box, at the bottom.
    /// </summary>
    public enum SATalkLayout
    {
        Bottom,
    }

    /// <summary>
    /// What the camera focuses: the action's object, or its position.
    /// </summary>
    public enum SACameraFocusType
    {
        Object,
        Position,
    }

    /// <summary>
    /// What the camera move changes: its place along the points, its angle, or its size.
    /// </summary>
    public enum SACameraMoveType
    {
        Move,
        Rotate,
        Size,
    }
}
