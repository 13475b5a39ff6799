/*
 * Base state for the game flow machine. Entering starts OnAutoStep as a coroutine on the owner,
 * and exiting stops it. Subclasses put their step sequence in OnAutoStep, and it is cut short if
 * the state is left first.
 */
using UnityEngine;
using FSM;
using System.Collections;
using DG.Tweening;
using cytazo.indiegame;
using renbezo.levelmaker;

namespace cytazo.indiegame
{
    public class G_BaseState : FSMState<GameFlow>
    {
        private Coroutine innerCoroutine;

        public override void Enter(GameFlow owner)
        {
            base.Enter(owner);

            innerCoroutine = owner.StartCoroutine(OnAutoStep(owner));
        }

        protected virtual IEnumerator OnAutoStep(GameFlow owner)
        {
            yield return null;
        }

        public override void Exit(GameFlow owner)
        {
            base.Exit(owner);

            owner.StopCoroutine(innerCoroutine);
        }
    }
}
