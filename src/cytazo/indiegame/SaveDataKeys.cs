/*
 * Save-data key names, extending SaveDataKeys_C. LevelManager stores the furthest chapter and
 * level under CurrentChapter and CurrentLevel.
 */
namespace cytazo.indiegame
{
    public class SaveDataKeys : SaveDataKeys_C
    {
        public const string IsContinueGame = "IsContinueGame";

        public const string CurrentChapter = "CurrentChapter";
        public const string CurrentLevel = "CurrentLevel";
        public const string LastPlayLevel = "LastPlayLevel";

        public const string UsedAcitveCode = "UsedAcitveCode";
    };
}
