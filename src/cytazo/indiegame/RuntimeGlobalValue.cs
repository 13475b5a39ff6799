/*
 * Adds the current level name, null until set, to the shared globals.
 */
namespace cytazo.indiegame
{
    public class RuntimeGlobalValue : RuntimeGlobalValue_C
    {
        public static string CurrentLevelName = null;
    }
}
