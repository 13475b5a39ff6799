/*
 * Title screen that shows a touch panel first; TouchBtn fades it out before the menu panel fades
 * in. The menu offers a new game, continuing via the level map, and credits. Each of these screens
 * is opened together with a UseNomalBackground true notice, which OnEvent uses to hide girlObj.
 * The saved IsContinueGame flag decides whether the first button is shown and whether a new game
 * asks for confirmation through UI_Restart.
 */
using DG.Tweening;
using UnityEngine;
using System;
using System.Collections.Generic;
using cytazo.indiegame;

namespace cytazo.indiegame
{
    public class UI_StartMenu : UIBase
    {
        public UIGrid grid;
        public UILabel versionLabel;
        public List<GameObject> btnList = new List<GameObject>();
        public UIPopupList popList;
        public UIPanel touchPanel;
        public UIPanel menuPanel;
        public GameObject girlObj;
        protected override void Init()
        {
            base.Init();
            UIManager.Event.Subscribe((int)MyEvent.Event.ScreenIsBlack, OnEvent);
            UIManager.Event.Subscribe((int)UIEvent.Event.UseNomalBackground, OnEvent);
        }

        protected override void Dispose()
        {
            base.Dispose();
            UIManager.Event.Unsubscribe((int)MyEvent.Event.ScreenIsBlack, OnEvent);
            UIManager.Event.Unsubscribe((int)UIEvent.Event.UseNomalBackground, OnEvent);
        }

        void OnEvent(int eventType, object parma)
        {
            if (eventType == (int)MyEvent.Event.ScreenIsBlack)
            {
            }
            else if (eventType == (int)UIEvent.Event.UseNomalBackground)
            {
                // True hides the girl object and false shows it; UI_Restart and the level map's
                // BackBtn send false when they close.
                girlObj.SetActive(!(bool)parma);
            }
        }

        protected override void OnShow()
        {
            base.OnShow();
            if (!SaveDataHelper.GetBool(SaveDataKeys.IsContinueGame, false))
            {
                // This method only hides btnList[0]; nothing here shows it again when the flag is
                // true.
                btnList[0].gameObject.SetActive(false);
            }
            if (grid != null)
            {
                // Requests a re-layout of the grid after the button visibility change.
                grid.repositionNow = true;
            }
            versionLabel.text = string.Format("v{0}", ISDK.Instance.AppVersion);
            // Each show starts on the touch panel with the menu panel invisible; TouchBtn later
            // swaps them.
            touchPanel.alpha = 1;
            menuPanel.alpha = 0;
        }

        public override void OnClickEventEntry(GameObject clickedObj)
        {
            if (clickedObj.name == "NewGameBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() => {
                    // Called with true either directly or from UI_Restart. With false it does
                    // nothing, so choosing quit there leaves the start menu showing.
                    Action<bool> callBack = (b) => {
                        if (b)
                        {
                            SaveDataHelper.Clear();
                            SaveDataHelper.SetBool(SaveDataKeys.IsContinueGame, true);
                            // A new game always starts at chapter 1, level 1, with the key
                            // Level-1-1.
                            string selectKey = string.Format("Level-{0}-{1}", 1, 1);
                            GameFlow.Instance.SwicthTo(GameFlow.GameProccess.FirstLoadMap, GameParam.GetParam(GameParam.EEnterType.Start, selectKey));
                        }
                    };
                    // An existing save leads to the UI_Restart confirmation, which calls callBack
                    // with the player's choice; without a save the game starts at once.
                    if (SaveDataHelper.GetBool(SaveDataKeys.IsContinueGame, false))
                    {
                        MBSingleton<UIManager>.Instance.ShowUI<UI_Restart>(callBack);
                        UIManager.Event.Notify((int)UIEvent.Event.UseNomalBackground, true);
                    }
                    else
                    {
                        callBack(true);
                    }
                });
            }
            else if (clickedObj.name == "ContinueBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() => {
                    MBSingleton<UIManager>.Instance.ShowUI<UI_LevelMap>();
                    UIManager.Event.Notify((int)UIEvent.Event.UseNomalBackground, true);
                });
            }
            else if (clickedObj.name == "CreditsBtn")
            {
                clickedObj.GetComponent<LineButton>().ClickButton(() => {
                    MBSingleton<UIManager>.Instance.ShowUI<UI_About>();
                    UIManager.Event.Notify((int)UIEvent.Event.UseNomalBackground, true);
                });
            }
            else if (clickedObj.name == "TouchBtn")
            {
                // The menu fade is chained in OnComplete, so it begins only after the 0.5-second
                // touch-panel fade ends, giving a swap of about 1 second.
                DOTween.To(() => { return touchPanel.alpha; }, x => touchPanel.alpha = x, 0f, 0.5f).SetEase(Ease.Linear)
                    .OnComplete(() => {
                        DOTween.To(() => { return menuPanel.alpha; }, x => menuPanel.alpha = x, 1, 0.5f).SetEase(Ease.Linear);
                    });
            }
        }
    }
}
