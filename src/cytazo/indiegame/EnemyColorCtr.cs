/*
 * Keeps an enemy's color level in the current level's save table, under "ECL_" plus the enemy's
 * id. InitColor reads the level and either tints the enemy's material for levels up to 4 or
 * deactivates the enemy above that. ColorLevelUp only raises the stored number, capped at 5, so
 * the new tint or the hiding takes effect on the next InitColor.
 */
using UnityEngine;
using renbezo.levelmaker;

namespace cytazo.indiegame
{
    public class EnemyColorCtr : MonoBehaviour
    {
        /// <summary>
        /// A missing key counts as level 1. A stored value that is not an integer makes int.Parse
        /// throw.
        /// </summary>
        public bool InitColor(string id)
        {
            var hash = SaveDataHelper.GetTable(RuntimeGlobalValue.CurrentLevelName);
            var key = "ECL_" + id;
            if (hash.ContainsKey(key))
            {
                // 取颜色等级
                var level = int.Parse(hash[key].ToString());
                if (level > 4)
                {
                    gameObject.SetActive(false);
                    return false;
                }
                else
                {
                    SetColor(level);
                }
            }
            else
            {
                // 默认颜色等级1
                SetColor(1);
            }
            return true;
        }

        public void ColorLevelUp(string id)
        {
            var hash = SaveDataHelper.GetTable(RuntimeGlobalValue.CurrentLevelName);
            var key = "ECL_" + id;
            if (hash.ContainsKey(key))
            {
                var level = int.Parse(hash[key].ToString());
                // Clamping keeps the level between 1 and 5. A stored 4 becomes 5, which InitColor
                // treats as hidden.
                hash[key] = Mathf.Clamp(level + 1, 1, 5);
            }
            else
            {
                // An absent key counts as level 1, so the first step stores 2.
                hash[key] = 2;
            }
        }

        private void SetColor(int level)
        {
            // Reading .material gives this renderer its own material instance, so the tint does
            // not spread to other enemies sharing the asset.
            var mat = Helper.FindChildByName(transform, "Xiaoguai_jichu").GetComponent<SkinnedMeshRenderer>().material;
            var _Color = Shader.PropertyToID("_Color");
            switch (level)
            {
                case 1:
                    mat.SetColor(_Color, Singleton<GameSetting>.Instance.enemyColor1);
                    break;
                case 2:
                    mat.SetColor(_Color, Singleton<GameSetting>.Instance.enemyColor2);
                    break;
                case 3:
                    mat.SetColor(_Color, Singleton<GameSetting>.Instance.enemyColor3);
                    break;
                case 4:
                    mat.SetColor(_Color, Singleton<GameSetting>.Instance.enemyColor4);
                    break;
                // Levels 0 or below and 5 or above leave the color as it is, but the light effect
                // below still runs.
                default:
                    break;
            }
            LightTools.SwitchLightEffect(mat);
        }
    }
}
