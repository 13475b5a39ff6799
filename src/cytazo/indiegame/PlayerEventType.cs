/*
 * Event name constants for the player; it holds only EnterWater.
 */
namespace cytazo.indiegame
{
    public class PlayerEventType
    {
        public const string EnterWater = "EnterWater";
    }
}
