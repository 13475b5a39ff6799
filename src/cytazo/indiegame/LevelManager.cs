/*
 * Works with level names of the form "Level-chapter-level", parsed from
 * RuntimeGlobalValue.CurrentLevelName. GetNextLevel steps to the following level and rolls over
 * into the next chapter. After the final chapter's last level it returns that same level. It also
 * records the furthest level reached in save data. LightTools sets the global light's shadow
 * strength by level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace cytazo.indiegame
{
    public class LevelManager : MonoBehaviour
    {
        /// <summary>
        /// Maps each chapter to its number of levels. Count is used as the last chapter number, so
        /// chapters must run from 1 with no gaps.
        /// </summary>
        public static Dictionary<int, int> levelCountMap = new Dictionary<int, int>
        {
            { 1, 6 },
            { 2, 5 },
            { 3, 6 },
            { 4, 6 },
            { 5, 6 },
            { 6, 1 },
        };

        public static string GetNextLevel()
        {
            // "Level-3-6" gives level 7 > 6, so it becomes "Level-4-1". "Level-6-1" goes to
            // chapter 7 > 6, so it stays at "Level-6-1".
            string[] temp = RuntimeGlobalValue.CurrentLevelName.Replace("Level-", string.Empty).Split('-');
            int chapter = int.Parse(temp[0]);
            int level = int.Parse(temp[1]);

            if (++level > levelCountMap[chapter])
            {
                if (++chapter > levelCountMap.Count)
                {
                    chapter = levelCountMap.Count;
                    level = levelCountMap[chapter];
                }
                else
                {
                    level = 1;
                }
            }

            // Saved progress, defaulting to chapter 1 level 1, only moves forward. Replaying an
            // earlier level never lowers it.
            int curInfo = SaveDataHelper.GetInt(SaveDataKeys.CurrentChapter, 1);
            int curLevel = SaveDataHelper.GetInt(SaveDataKeys.CurrentLevel, 1);
            
            if (chapter > curInfo || (chapter == curInfo && level > curLevel))
            {
                SaveDataHelper.SetInt(SaveDataKeys.CurrentChapter, chapter);
                SaveDataHelper.SetInt(SaveDataKeys.CurrentLevel, level);
            }

            return $"Level-{chapter}-{level}";
        }

        public static string GetSelectLevel(int chapterId, int levelId)
        {
            return $"Level-{chapterId}-{levelId}";
        }

        public static int GetCurrentChapter()
        {
            // A null or malformed name throws here and in the other parsers.
            string[] temp = RuntimeGlobalValue.CurrentLevelName.Replace("Level-", string.Empty).Split('-');
            return int.Parse(temp[0]);
        }

        public static int GetCurrentLevel()
        {
            string[] temp = RuntimeGlobalValue.CurrentLevelName.Replace("Level-", string.Empty).Split('-');
            return int.Parse(temp[1]);
        }
    }
}

public class LightTools
{
    public static void SwitchLightEffect(Material mat)
    {
        var need = cytazo.indiegame.RuntimeGlobalValue.CurrentLevelName.StartsWith("Level-4") && cytazo.indiegame.RuntimeGlobalValue.CurrentLevelName != "Level-4-1";
    }

    public static void SetLightEffect()
    {
        // Full shadows on chapter 4 levels except "Level-4-1", and near-zero shadows everywhere
        // else.
        if (cytazo.indiegame.RuntimeGlobalValue.CurrentLevelName.StartsWith("Level-4") && cytazo.indiegame.RuntimeGlobalValue.CurrentLevelName != "Level-4-1")
        {
            cytazo.indiegame.RuntimeGlobalValue.GlbDirLit.shadowStrength = 1f;
        }
        else
        {
            cytazo.indiegame.RuntimeGlobalValue.GlbDirLit.shadowStrength = 0.001f;
        }
    }
}
