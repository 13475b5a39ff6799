/// <summary>
/// Ids on UIManager.Event. Where callers mean one event they share one id; -1, -2 and -3 are taken
/// by UIBase and the quality setting.
/// </summary>
public class UIEvent
{
    public enum Event
    {
        ScreenIsBlack = 1,
        UserCanControl = 2,
        TransportStart = 3,
        UseNomalBackground = 4,
    }
}

public class GameEvent
{
    public enum Event
    {
        UseGloomBackground = 5,
    }
}

public class MyEvent
{
    public enum Event
    {
        ScreenIsBlack = UIEvent.Event.ScreenIsBlack,
        AboutPicture = 6,
    }
}

public class UIEventId
{
    public const int B_TIP = (int)UIEvent.Event.ScreenIsBlack;
    public const int ABLIITY_BUTTON = (int)UIEvent.Event.UserCanControl;
    public const int BACK_BTN = (int)UIEvent.Event.TransportStart;
}
