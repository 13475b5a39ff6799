/*
 * Maps player actions to animation name strings. The values are the strings in use, so spellings
 * such as stand = "Idel" and win = "victory" must be kept. The _hurt pair are the injured idle and
 * walk.
 */
namespace cytazo.indiegame
{
    public class PlayerAnimationType
    {
        public const string stand = "Idel";
        public const string run = "Run";
        public const string walk = "Go";
        public const string dead = "Dead";
        public const string win = "victory";
        public const string pushStart = "PushStart";
        public const string pushEnd = "PushEnd";
        public const string pushCycle = "PushCycle";
        public const string open = "Open";
        public const string off = "Off";

        public const string eatBy = "DeadForaging";

        public const string ui = "UI01";

        public const string stand_hurt = "GirlPlot_ShouShangIdle";
        public const string walk_hurt = "GirlPlot_ShouShangZou";
    }
}
