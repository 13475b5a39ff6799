namespace cytazo.indiegame
{
    /// <summary>
    /// GameFlow's states.
    /// </summary>
    public enum ECODE
    {
        DUMMY = 0,
        BOOT = 1,
        START = 2,
        GAMING = 3,
    }

    /// <summary>
    /// GameFlow's states as the level flow names them: Init is the start menu, Start a level.
    /// </summary>
    public enum GameState
    {
        Init = ECODE.START,
        Start = ECODE.GAMING,
    }

    /// <summary>
    /// GameFlow's states as the level end names them: Main is the start menu, Level a level.
    /// </summary>
    public enum EGameState
    {
        Main = ECODE.START,
        Level = ECODE.GAMING,
    }

    /// <summary>
    /// GameFlow's states as the windows name them.
    /// </summary>
    public class UIData
    {
        public const int BeginId = (int)ECODE.START;
        public const int GamingId = (int)ECODE.GAMING;
    }

    /// <summary>
    /// PlayerBehaviour's states.
    /// </summary>
    public enum ControlState
    {
        Prepare = 0,
        Stand = 1,
        Move = 2,
        Clear = 3,
        Dead = 4,
    }

    public enum PlayerStates
    {
        Prepare = ControlState.Prepare,
        Stand = ControlState.Stand,
        Move = ControlState.Move,
        Clear = ControlState.Clear,
        Dead = ControlState.Dead,
    }

    /// <summary>
    /// PlayerBehaviour's states as the items name them: Run is the move state, Die and Death the
    /// dead state.
    /// </summary>
    public enum UnitStateType
    {
        Stand = ControlState.Stand,
        Run = ControlState.Move,
        Die = ControlState.Dead,
        Death = ControlState.Dead,
    }

    public enum LanguageType
    {
        Chs,
        Cht,
        En,
        Jp,
    }
}
