/*
 * Folder-prefix constants, each ending in a slash, that extend AssetPath_C.
 */
namespace cytazo.indiegame
{
    public class AssetPath : AssetPath_C
    {
        public const string AIPath = "AI/";
        /// <summary>
        /// Matches the Resources folder that GameSetting.Load reads.
        /// </summary>
        public const string ConfigPath = "Config/";
        public const string VillagerPath = "Villager/";
        public const string BuildingPath = "Building/";
        public const string EnemyPath = "Enemy/";
        public const string NeutralPath = "Neutral/";
        public const string FriendPath = "Friend/";
    }
}
