/*
 * Transition action for a switch to the dead state. Before the switch it blocks input. Afterwards
 * it re-enables input, then on level "Level-5-6" fades to black and starts the next level; on any
 * other level it reports the failure to the SDK and shows the lose screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cytazo.indiegame
{
    public class PA_AnyToDead : FSMAction<UnitBehaviour>
    {
        public PA_AnyToDead()
        {

        }
        public override IEnumerator OnSwithBefore()
        {

            RuntimeGlobalValue_C.DisableInputEvent(true);

            return base.OnSwithBefore();
        }
        public override IEnumerator OnSwithAfter()
        {
            // WaitForSeconds counts scaled time, so multiplying by timeScale makes this last about
            // 1.5 real seconds whenever timeScale is above zero.
            yield return new WaitForSeconds(1.5f * Time.timeScale);
            RuntimeGlobalValue_C.DisableInputEvent(false);

            if (RuntimeGlobalValue.CurrentLevelName == "Level-5-6")
            {
                yield return new WaitForSeconds(3);
                MBSingleton<UIManager>.Instance.ShowUI<UI_BlackScreen>(false);
                // Waits the same time the black-screen fade uses before switching levels.
                yield return new WaitForSeconds(Singleton<GameSetting>.Instance.blackScreenTime);
                string nextLvl = LevelManager.GetNextLevel();
                GameFlow.Instance.SwicthTo((int)GameState.Start, GameParam.GetParam(GameParam.EEnterType.Start, nextLvl));
            }
            else
            {
                ISDK.Instance.FailLevel(RuntimeGlobalValue.CurrentLevelName);
                MBSingleton<UIManager>.Instance.ShowUI<UI_Lose>();
            }



        }


    }
}
