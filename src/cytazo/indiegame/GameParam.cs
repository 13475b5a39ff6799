/*
 * Carries how the gaming state is entered and which level it loads. GetParam builds one, with the
 * level name defaulting to empty, and ConfigName returns the level name, so the level and its
 * interactable config share one name.
 */
namespace cytazo.indiegame
{
    public class GameParam
    {
        public enum EEnterType
        {
            Start,
            Restart,
        }

        public static GameParam GetParam(EEnterType enterType, string levelName = "")
        {
            return new GameParam
            {
                EnterType = enterType,
                LevelName = levelName,
            };
        }

        public EEnterType EnterType
        {
            set;
            get;
        }

        public string LevelName
        {
            set;
            get;
        }

        public string ConfigName
        {
            get { return LevelName; }
        }
    }
}
