/*
 * Drives a level enemy as a state machine in which each EnemyState value other than None names a
 * coroutine that ChangeState starts by string. Begin configures a NavMeshAgent, records the spawn
 * pose and enters Searching: walk home, then patrol or stand-rotate while scanning a ray fan for
 * the local player. Seeing the player leads to FollowTarget, losing sight leads to FindTarget, and
 * a look-around that finds nothing returns to Searching. A unit entering the trigger starts
 * EatTarget, and once in EatTarget or Die, ChangeState accepts no further change until End writes
 * None directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using cytazo.indiegame;
using UnityEngine;
using UnityEngine.AI;

namespace renbezo.levelmaker
{
    public class Enemy_Control : EnemyBase_Control
    {
        /// <summary>
        /// Member names other than None must match the coroutine method names exactly, because
        /// ChangeState starts the coroutine from the state's ToString.
        /// </summary>
        public enum EnemyState
        {
            None,
            Searching,
            FollowTarget,
            FindTarget,
            EatTarget,
            Die
        }

        public EnemyState state;
        public AnimationController animController;

        /// <summary>
        /// Previous state and last non-null target, both recorded by ChangeState.
        /// </summary>
        private EnemyState lastState;
        private Transform lastTarget;

        private NavMeshAgent navMeshAgent;
        private Vector3 bornPos;
        private Vector3 bornEuler;
        /// <summary>
        /// Patrol component added at the end of the walk home in Searching; FollowTarget,
        /// FindTarget, EatTarget and Die destroy it before acting.
        /// </summary>
        private MotionBase motion;

        /// <summary>
        /// Last rotation or move tween started by RotateSelf, RotateTo or RunTo; FollowTarget and
        /// End kill it.
        /// </summary>
        private Tweener curTween;
        private EnemyColorCtr enemyColorControl;

        /// <summary>
        /// Seconds between eye scans and agent destination updates, and also how long each debug
        /// ray stays drawn.
        /// </summary>
        private float searchInterval = 0.3f;
        /// <summary>
        /// Base wait for the look-around in StandSearching, giving gaps of 2, 4 and 4 seconds.
        /// </summary>
        private float findInterval = 2f;

        private float eyeHeight = 0.3f;
        private float lookAngle = 90f;
        private float SearchDensity = 30;

        private Vector3 lastTargetPos = Vector3.zero;

        /// <summary>
        /// Asking for the current state does nothing. Otherwise StopAllCoroutines ends the running
        /// state coroutine, including the caller itself once it next yields, and the coroutine
        /// named after the new state starts with target as its argument.
        /// </summary>
        public void ChangeState(EnemyState state, Transform target)
        {
            if (this.state != state)
            {
                // EatTarget and Die are final for ChangeState; only End leaves them, by writing
                // None.
                if (this.state == EnemyState.EatTarget || this.state == EnemyState.Die)
                {
                    return;
                }
                this.lastState = this.state;
                // A null target keeps the earlier lastTarget.
                if (target != null)
                {
                    this.lastTarget = target;
                }
                this.state = state;
                StopAllCoroutines();
                StartCoroutine(this.state.ToString(), target);
                Debug.Log(String.Format("Enemy ChangeState From:{0}, To:{1}", lastState, state));
            }
        }

        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);

            bornPos = this.transform.position;
            bornEuler = this.transform.eulerAngles;

            navMeshAgent = gameObject.AddMissingComponent<NavMeshAgent>();
            animController = gameObject.AddMissingComponent<AnimationController>();

            navMeshAgent.speed = GameSetting.Instance.enemyRunSpeed;
            // An acceleration of 999999 makes the agent reach each new speed almost at once, so
            // walk and run speeds switch immediately. The agent starts stopped with no path until
            // a state coroutine drives it.
            navMeshAgent.acceleration = 999999;
            navMeshAgent.angularSpeed = 180;
            navMeshAgent.height = .8f;
            navMeshAgent.radius = 0.2f;
            navMeshAgent.isStopped = true;
            navMeshAgent.ResetPath();

            enemyColorControl = gameObject.AddMissingComponent<EnemyColorCtr>();
            // When InitColor returns false, Searching is never entered and the enemy stays still
            // with no coroutine running.
            if (!enemyColorControl.InitColor(ownerSII.InnerData.simpleData3))
            {
                return;
            }

            ChangeState(EnemyState.Searching, null);
        }

        public override void End()
        {
            // Coroutines are stopped first so that no state coroutine acts on the destroyed motion
            // or the killed tween. State is then set to None directly, which lets a later Begin
            // pass ChangeState's EatTarget/Die guard.
            base.End();
            StopAllCoroutines();
            if (motion != null)
            {
                Destroy(motion);
                motion = null;
            }
            if (curTween != null)
            {
                curTween.Kill(false);
                curTween = null;
            }

            state = EnemyState.None;
        }

        public override void TriggerIn(UnitBehaviour ub)
        {
            base.TriggerIn(ub);
            // Any UnitBehaviour entering the trigger becomes the target of EatTarget.
            ChangeState(EnemyState.EatTarget, ub.transform);
        }

        public override void TriggerOut(UnitBehaviour ub)
        {
            base.TriggerOut(ub);
        }

        /// <summary>
        /// Stops all movement. If the unit is not already dead, it is switched to Death and
        /// Attack01 then Attack03 play for 0.867 + 0.433 = 1.3 seconds. The enemy then tweens next
        /// to the unit and loops the feeding animations on both.
        /// </summary>
        IEnumerator EatTarget(Transform target)
        {
            if (motion != null)
            {
                Destroy(motion);
            }

            navMeshAgent.isStopped = true;
            navMeshAgent.ResetPath();

            UnitBehaviour ub = target.GetComponent<UnitBehaviour>();
            if (ub.FSM.CurrentStateId != (int)UnitStateType.Death)
            {
                ub.SwicthTo((int)UnitStateType.Death);

                // One frame passes after the Death switch before the unit is turned to face
                // opposite the enemy's forward and ColorLevelUp is applied.
                yield return null;

                ub.transform.forward = -this.transform.forward;

                enemyColorControl.ColorLevelUp(ownerSII.InnerData.simpleData3);

                animController.CrossAnimation("Attack01", WrapMode.Once, 0, 0.5f, 1f);
                yield return new WaitForSeconds(0.867f);

                animController.CrossAnimation("Attack03", WrapMode.Once, 0, 0.5f, 1f);
                yield return new WaitForSeconds(0.433f);
            }

            // This point lies 0.71 local units behind the unit along its own forward, flattened to
            // the enemy's height so the move stays level. For example, a unit at the origin facing
            // +z at scale 1 gives (0, enemy y, -0.71).
            Vector3 targetPos = ub.transform.TransformPoint(new Vector3(0, 0, -0.71f));
            targetPos.y = this.transform.position.y;

            transform.forward = -ub.transform.forward;

            // Movement here is done by the tween, not the stopped agent, and the coroutine waits
            // for it to finish.
            yield return StartCoroutine(RunTo(targetPos));

            animController.CrossAnimation("Attack02", WrapMode.Loop, 0, 0.5f, 1f);

            yield return null;

            ub.AnimStats.CrossAnimation("DeadForaging", WrapMode.Loop, 0, 0.5f, 1f);

            yield return null;
        }

        IEnumerator Searching()
        {
            animController.CrossAnimation("Go", WrapMode.Loop, 0, 0.5f, 1f);
            // The walk home is re-issued every 0.3 seconds until the enemy is within 0.1 units of
            // bornPos.
            while (Vector3.Distance(transform.position, bornPos) > 0.1f)
            {
                navMeshAgent.speed = GameSetting.Instance.enemyWalkSpeed;
                navMeshAgent.isStopped = false;
                navMeshAgent.SetDestination(bornPos);
                yield return new WaitForSeconds(searchInterval);
            }

            navMeshAgent.ResetPath();
            // The spawn facing is restored before the patrol starts.
            yield return StartCoroutine(RotateTo(bornEuler));

            // An IIParam_Move on the item means a path patrol; without one, the enemy rotates in
            // place.
            IIParam_Move move = ownerSII.InnerData.GetParam<IIParam_Move>();
            if (move != null)
            {
                PathMoveControl p = gameObject.AddMissingComponent<PathMoveControl>();
                p.Move(move);
                motion = p;
            }
            else
            {
                // simpleData must hold a number in invariant format, so "1.5" works in any locale.
                // float.Parse throws otherwise, which ends this coroutine.
                float interval = float.Parse(ownerSII.InnerData.simpleData, CultureInfo.InvariantCulture);
                string angles = ownerSII.InnerData.simpleData2;
                StandRotateControl s = gameObject.AddMissingComponent<StandRotateControl>();
                s.Rotate(interval, angles);
                motion = s;
            }

            // Scans every 0.3 seconds. A sighting calls ChangeState, which stops this coroutine at
            // its next yield.
            while (state == EnemyState.Searching)
            {
                Transform playerTransForm = GetEyeTarget();
                if (playerTransForm != null)
                {
                    ChangeState(EnemyState.FollowTarget, playerTransForm);
                }
                yield return new WaitForSeconds(searchInterval);
            }
        }

        /// <summary>
        /// Casts SearchDensity + 1 rays across a lookAngle fan centered on forward at eye height;
        /// 90 / 30 gives one ray every 3 degrees from -45 to 45.
        /// </summary>
        private Transform GetEyeTarget()
        {
            Vector3 eyePos = base.transform.position;
            eyePos.y += eyeHeight;

            Vector3 startDir = Quaternion.Euler(0, -lookAngle * 0.5f, 0) * base.transform.forward;

            // Default and Wall hits block the view. A player moved to the HideArea layer is
            // outside the mask, so the rays pass it by.
            int layer = 0;
            layer |= (1 << LayerDefine.Default);
            layer |= (1 << LayerDefine.LocalPlayer);
            layer |= (1 << LayerDefine.Wall);

            RaycastHit hit;

            float deltaAngle = lookAngle / SearchDensity;

            Transform target = null;

            // i runs from 0 to 30 inclusive, which makes 31 rays. The first hit on the LocalPlayer
            // layer ends the scan; a hit on anything else blocks only that ray.
            for (int i = 0; i <= SearchDensity; i++)
            {
                Vector3 dir = Quaternion.Euler(0, i * deltaAngle, 0) * startDir;

                Ray ray = new Ray(eyePos, dir);
                if (Physics.Raycast(ray, out hit, GameSetting.Instance.enemyEyeRange, layer))
                {
                    // Each debug ray lasts searchInterval, so a scan stays visible until the next
                    // one: red up to a hit, yellow at full range on a miss.
                    Debug.DrawRay(eyePos, hit.point - eyePos, Color.red, searchInterval);
                    if (hit.transform.gameObject.layer == LayerDefine.LocalPlayer)
                    {
                        target = hit.transform;
                        break;
                    }
                }
                else
                {
                    Debug.DrawRay(eyePos, dir * GameSetting.Instance.enemyEyeRange, Color.yellow, searchInterval);
                }
            }

            return target;
        }

        IEnumerator FollowTarget(Transform target)
        {
            // The patrol component is removed before the agent takes over movement.
            if (motion != null)
            {
                Destroy(motion);
            }

            animController.CrossAnimation("Run", WrapMode.Loop, 0, 0.5f, 1f);

            while (state == EnemyState.FollowTarget)
            {
                // When EndPoint_Control.IsClear is true, the chase is dropped and the enemy heads
                // home.
                if (EndPoint_Control.IsClear)
                {
                    ChangeState(EnemyState.Searching, null);
                    yield break;
                }

                // Turning toward the target first centres the ray fan on it, so the scan that
                // follows checks the line to the target.
                transform.LookAt(target);

                Transform playerTransForm = GetEyeTarget();
                if (playerTransForm == null)
                {
                    // On lost sight, FindTarget takes over and this coroutine stops at its next
                    // yield.
                    ChangeState(EnemyState.FindTarget, null);
                }
                else
                {
                    if (curTween != null)
                    {
                        // Any rotation tween still running is killed so that only the agent turns
                        // the enemy.
                        curTween.Kill(false);
                    }
                    navMeshAgent.speed = GameSetting.Instance.enemyRunSpeed;
                    navMeshAgent.isStopped = false;
                    // The agent is re-aimed at the target's current position every 0.3 seconds at
                    // run speed.
                    navMeshAgent.SetDestination(target.position);
                }

                yield return new WaitForSeconds(searchInterval);
            }
        }

        /// <summary>
        /// Stands still playing Standby while StandSearching turns the enemy. Meanwhile, an eye
        /// scan every 0.3 seconds returns to FollowTarget on a sighting.
        /// </summary>
        IEnumerator FindTarget()
        {
            if (motion != null)
            {
                Destroy(motion);
            }

            navMeshAgent.isStopped = true;
            navMeshAgent.ResetPath();

            animController.CrossAnimation("Standby", WrapMode.Loop, 0, 0.5f, 1f);
            StartCoroutine("StandSearching");

            while (state == EnemyState.FindTarget)
            {
                Transform playerTransForm = GetEyeTarget();
                if (playerTransForm != null)
                {
                    ChangeState(EnemyState.FollowTarget, playerTransForm);
                }
                yield return new WaitForSeconds(searchInterval);
            }
        }

        /// <summary>
        /// After 2 s the enemy turns 91 degrees one way, after 4 s it turns 179 back (ending 88
        /// past the start), and after 4 more seconds it returns to Searching: 10 seconds in all.
        /// The body runs only once, because the ChangeState at its end stops this coroutine.
        /// </summary>
        IEnumerator StandSearching()
        {
            while (state == EnemyState.FindTarget)
            {
                yield return new WaitForSeconds(findInterval);
                RotateSelf(-91f);

                yield return new WaitForSeconds(findInterval * 2);
                // DORotate's default mode takes the shorter way round, so keeping each turn below
                // 180 degrees keeps its direction.
                RotateSelf(179f);

                yield return new WaitForSeconds(findInterval * 2);
                ChangeState(EnemyState.Searching, null);
            }
        }

        /// <summary>
        /// Turns about y by angle at enemyTurnSpeed degrees per second, playing Go during the turn
        /// and Standby when it completes. It does not wait for the turn to finish.
        /// </summary>
        private void RotateSelf(float angle)
        {
            animController.CrossAnimation("Go", WrapMode.Loop, 0, 0.5f, 1f);

            Vector3 euler = base.transform.eulerAngles;
            euler.y += angle;
            curTween = transform
                .DORotate(euler, GameSetting.Instance.enemyTurnSpeed)
                .SetSpeedBased(true)
                .SetEase(Ease.Linear)
                .SetAutoKill(true)
                .OnComplete(() =>
                {
                    animController.CrossAnimation("Standby", WrapMode.Loop, 0, 0.5f, 1f);
                });
        }

        /// <summary>
        /// Waits for the tween's OnComplete to clear turning, then one more frame. Kill(false)
        /// skips OnComplete, so this relies on curTween being killed only after ChangeState or End
        /// has already stopped this coroutine.
        /// </summary>
        IEnumerator RotateTo(Vector3 euler)
        {
            bool turning = true;

            animController.CrossAnimation("Go", WrapMode.Loop, 0, 0.5f, 1f);
            curTween = transform
                .DORotate(euler, GameSetting.Instance.enemyTurnSpeed)
                .SetSpeedBased(true)
                .SetEase(Ease.Linear)
                .SetAutoKill(true)
                .OnComplete(() =>
                 {
                     animController.CrossAnimation("Standby", WrapMode.Loop, 0, 0.5f, 1f);
                     turning = false;
                 });

            while (turning)
            {
                yield return null;
            }

            yield return null;
        }

        /// <summary>
        /// Follows the same waiting pattern as RotateTo, moving in a straight line to pos at
        /// enemyRunSpeed units per second with the agent stopped, so the navmesh is not consulted.
        /// </summary>
        IEnumerator RunTo(Vector3 pos)
        {
            bool running = true;

            animController.CrossAnimation("Run", WrapMode.Loop, 0, 0.5f, 1f);
            curTween = transform
                .DOMove(pos, GameSetting.Instance.enemyRunSpeed)
                .SetSpeedBased(true)
                .SetEase(Ease.Linear)
                .SetAutoKill(true)
                .OnComplete(() =>
                {
                    animController.CrossAnimation("Standby", WrapMode.Loop, 0, 0.5f, 1f);
                    running = false;
                });

            while (running)
            {
                yield return null;
            }

            yield return null;
        }

        /// <summary>
        /// Switches to chasing the heard unit unless it is eating; ChangeState also refuses to
        /// leave Die.
        /// </summary>
        private void OnHearedPlayer(UnitBehaviour ub)
        {
            if (state != EnemyState.EatTarget)
            {
                ChangeState(EnemyState.FollowTarget, ub.transform);
            }
        }

        /// <summary>
        /// Freezes the enemy, then fades the mouth and eye _TintColor and the body's _Alpha_Slider
        /// to 0 over enemyDieTime. SetUpdate(true) runs these fades on unscaled time, so a
        /// timeScale of 0 does not stall them.
        /// </summary>
        IEnumerator Die()
        {
            if (motion != null)
            {
                Destroy(motion);
            }

            navMeshAgent.isStopped = true;
            navMeshAgent.ResetPath();
            
            animController.PauseAll(true);

            // These three named children must exist under the enemy.
            Renderer mesh1 = Helper.FindChildByName(transform, "Xiaoguai_jichu").GetComponent<Renderer>();
            Renderer mesh2 = Helper.FindChildByName(transform, "Xiaoguai_jichu_ Zui").GetComponent<Renderer>();
            Renderer mesh3 = Helper.FindChildByName(transform, "Xiaoguai_jichu_Eye").GetComponent<Renderer>();

            float duration = GameSetting.Instance.enemyDieTime;

            // Original values are saved before fading so the completion handler can write them
            // back after hiding the object, letting it look whole if activated again.
            Color zhuiColor = mesh2.material.GetColor("_TintColor");
            mesh2.material.DOFade(0, "_TintColor", duration).SetUpdate(true);

            Color eyeColor = mesh3.material.GetColor("_TintColor");
            mesh3.material.DOFade(0, "_TintColor", duration).SetUpdate(true);

            float slider = 0f;
            // Without _Alpha_Slider, the saved value stays 0 and is never written back.
            if (mesh1.material.HasProperty("_Alpha_Slider"))
            {
                slider = mesh1.material.GetFloat("_Alpha_Slider");
            }

            mesh1.material.DOFloat(0, "_Alpha_Slider", duration)
                .SetUpdate(true)
                .OnComplete(() =>
                {
                    // Only the body fade's completion hides the object and moves it to the origin;
                    // the other two fades share the same duration and end alongside it.
                    this.gameObject.SetActive(false);
                    transform.position = Vector3.zero;

                    mesh2.material.SetColor("_TintColor", zhuiColor);
                    mesh3.material.SetColor("_TintColor", eyeColor);

                    if (mesh1.material.HasProperty("_Alpha_Slider"))
                    {
                        mesh1.material.SetFloat("_Alpha_Slider", slider);
                    }
                });

            yield return null;
        }
    }
}
