/*
 * Level select screen with chapter tabs and a grid of level buttons, using saved progress to
 * decide which buttons can be entered. OnShow selects the tab for the saved chapter and unlocks
 * levels up to the saved level. Clicking a chapter re-evaluates the grid for that chapter,
 * clicking a level starts it through GameFlow, and BackBtn closes the map and sends
 * UseNomalBackground false. Buttons beyond the chapter's entry in LevelManager.levelCountMap are
 * hidden rather than disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using cytazo.indiegame;
using renbezo.levelmaker;

namespace cytazo.indiegame
{
    public class UI_LevelMap : UIBase
    {
        public UILabel title;
        public List<UIToggle> chapterList = new List<UIToggle>();
        public List<UIButton> levelList = new List<UIButton>();
        /// <summary>
        /// 1-based chapter number currently displayed; it is the key into levelCountMap and is
        /// passed with the level number to build the level key.
        /// </summary>
        private int selectChapter = 1;
        protected override void OnShow()
        {
            base.OnShow();
            // The saved chapter is 1-based, so subtracting 1 gives the tab index. If no tab
            // matches, no tab is set and selectChapter keeps its previous value.
            int chapterIndex = SaveDataHelper.GetInt(SaveDataKeys.CurrentChapter, 1) - 1;
            for (int i = 0; i < chapterList.Count; ++i)
            {
                if (chapterIndex == i)
                {
                    chapterList[i].value = true;
                    selectChapter = chapterIndex + 1;
                    title.text = UI_Localization.GetLocalText("#Chapter") + " " + selectChapter;
                    break;
                }
            }

            // Levels up to the saved level are enabled. With CurrentLevel 3, lastLevelIndex is 2, so
            // indexes 0..2 are clickable and 3+ are disabled.
            int lastLevelIndex = SaveDataHelper.GetInt(SaveDataKeys.CurrentLevel, 1) - 1;
            for (int i = 0; i < levelList.Count; ++i)
            {
                if (i > lastLevelIndex)
                {
                    levelList[i].isEnabled = false;
                }
                else
                {
                    levelList[i].isEnabled = true;
                }
                // Visibility is independent of enabling: with a chapter count of 5, buttons at
                // indexes 5 and up are hidden whatever the saved level.
                levelList[i].gameObject.SetActive(i + 1 > LevelManager.levelCountMap[selectChapter] ? false : true);
            }
        }

        public override void OnClickEventEntry(GameObject clickedObj)
        {
            if (clickedObj.name.StartsWith("Chapter-"))
            {
                // Tab objects are named Chapter-N; if the suffix fails to parse, TryParse sets
                // selectChapter to 0.
                int.TryParse(clickedObj.name.Replace("Chapter-", string.Empty), out selectChapter);
                title.text = UI_Localization.GetLocalText("#Chapter") + " " + selectChapter;
                int currentChapter = SaveDataHelper.GetInt(SaveDataKeys.CurrentChapter, 1);
                // Chapters before the saved one are fully unlocked, the saved chapter is unlocked
                // up to the saved level, and later chapters are fully locked.
                if (selectChapter < currentChapter)
                {
                    for (int i = 0; i < levelList.Count; ++i)
                    {
                        levelList[i].isEnabled = true;
                        levelList[i].gameObject.SetActive(i + 1 > LevelManager.levelCountMap[selectChapter] ? false : true);
                    }
                }
                else if (selectChapter == currentChapter)
                {
                    int lastLevelIndex = SaveDataHelper.GetInt(SaveDataKeys.CurrentLevel, 1) - 1;
                    for (int i = 0; i < levelList.Count; ++i)
                    {
                        if (i > lastLevelIndex)
                        {
                            levelList[i].isEnabled = false;
                        }
                        else
                        {
                            levelList[i].isEnabled = true;
                        }
                        levelList[i].gameObject.SetActive(i + 1 > LevelManager.levelCountMap[selectChapter] ? false : true);
                    }
                }
                else
                {
                    for (int i = 0; i < levelList.Count; ++i)
                    {
                        levelList[i].isEnabled = false;
                        levelList[i].gameObject.SetActive(i + 1 > LevelManager.levelCountMap[selectChapter] ? false : true);
                    }
                }
            }
            else if (clickedObj.name.StartsWith("Level-"))
            {
                int level = 1;
                // A button named Level-3 gives level 3; a failed parse overwrites the initial 1
                // with 0.
                int.TryParse(clickedObj.name.Replace("Level-", string.Empty), out level);
                string selectKey = LevelManager.GetSelectLevel(selectChapter, level);
                GameFlow.Instance.SwicthTo(GameFlow.GameProccess.FirstLoadMap, GameParam.GetParam(GameParam.EEnterType.Start, selectKey));
            }
            else if (clickedObj.name == "BackBtn")
            {
                MBSingleton<UIManager>.Instance.CloseUI<UI_LevelMap>(false);
                UIManager.Event.Notify((int)UIEvent.Event.UseNomalBackground, false);
            }
        }

        /// <summary>
        /// Hides the toggle's own sprite while the toggle is on and shows it while the toggle is
        /// off.
        /// </summary>
        public void OnToggleChange(UIToggle uIToggle)
        {
            uIToggle.GetComponent<UISprite>().enabled = !uIToggle.value;
        }
    }
}
