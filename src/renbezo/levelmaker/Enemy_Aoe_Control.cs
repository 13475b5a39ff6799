/*
 * Drives an area-attack enemy through a coroutine state machine in which ChangeState stops every
 * running coroutine and starts the one named after the new state. Begin records the spawn position
 * and facing, sets up a stopped NavMeshAgent and enters Searching. Searching walks back to spawn,
 * turns to the spawn facing, then patrols or turns in place while casting a fan of rays for the
 * local player. Sight leads to FollowTarget, losing sight to FindTarget, and coming within attack
 * distance to AttackTarget. AttackTarget plays a timed sequence with a spawned area effect that
 * kills Enemy_Control units and the player inside the damage range.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;
using DG.Tweening;
using cytazo.indiegame;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace renbezo.levelmaker
{
    

    public class Enemy_Aoe_Control : EnemyBase_Control
    {
        /// <summary>
        /// Every value except None names a coroutine method of this class, because ChangeState
        /// starts the coroutine by state.ToString(); renaming a value or a method breaks that link.
        /// </summary>
        public enum EnemyState
        {
            None,
            Searching,//巡逻中
            FollowTarget,//跟踪
            FindTarget,//搜寻
            AttackTarget //播放攻击
        }

        public EnemyState state;

        public AnimationController animController;

        private EnemyState lastState;
        private Transform lastTarget;
        private NavMeshAgent navMeshAgent;
        /// <summary>
        /// Recorded once in Begin; Searching walks back to this point and turns back to bornEuler
        /// before patrolling again.
        /// </summary>
        private Vector3 bornPos;
        private Vector3 bornEuler;
        /// <summary>
        /// Holds the PathMoveControl or StandRotateControl added by Searching; the chase,
        /// look-around and attack states destroy it, and only End also sets it to null.
        /// </summary>
        private MotionBase motion;

        /// <summary>
        /// Seconds between sight checks and destination updates in every state loop, and how long
        /// the debug rays stay drawn.
        /// </summary>
        private float searchInterval = 0.3f;//搜寻间隔
        /// <summary>
        /// StandSearching waits one of these, then two, then two, so with 2 s the look-around lasts
        /// 10 s before returning to Searching.
        /// </summary>
        private float findInterval = 2.0f; //找不到目标
        private float eyeHeight = 0.3f;//眼睛距离地面高度
        private float lookAngle = 90f;//视野角度
        /// <summary>
        /// Number of angular steps across lookAngle; GetEyeTarget casts SearchDensity + 1 rays, 31
        /// with the value 30.
        /// </summary>
        private float SearchDensity = 30f;//搜寻密度（线的数量）

        private Vector3 lastTargetPos = Vector3.zero;

        /// <summary>
        /// Latest rotate or move tween; End kills it, and FollowTarget kills it before steering
        /// with the agent.
        /// </summary>
        private Tweener curTween;

        /// <summary>
        /// Set inside the CreateEffect callback in AttackTarget, which polls it for non-null before
        /// going on.
        /// </summary>
        EnemyAoeEffectCtr aoeEffectCtr;

        /// <summary>
        /// Asking for the current state does nothing, not even updating lastTarget. Because
        /// StopAllCoroutines also stops a coroutine that calls this, that caller's loop ends at its
        /// next yield, and the StandSearching helper ends with any state change. A null target
        /// keeps the previous lastTarget.
        /// </summary>
        public void ChangeState(EnemyState state, Transform target)
        {
            if (this.state != state)
            {
                this.lastState = this.state;
                if(target != null)
                {
                    this.lastTarget = target;
                }  
                this.state = state;
                StopAllCoroutines();
                StartCoroutine(this.state.ToString(), target);

                Debug.Log(string.Format("Enemy ChangeState From:{0}, To:{1}", this.lastState, this.state));
            }
        }

        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);

            bornPos = this.transform.position;
            bornEuler = this.transform.eulerAngles;

            // The agent starts stopped with no path; Searching and FollowTarget start it again with
            // a destination.
            navMeshAgent = gameObject.AddMissingComponent< NavMeshAgent>();
            animController = gameObject.AddMissingComponent<AnimationController>();
            navMeshAgent.speed = GameSetting.Instance.aoeEnemyRunSpeed;
            // A very large acceleration makes the agent reach its set speed almost at once.
            navMeshAgent.acceleration = 999999f;
            navMeshAgent.angularSpeed = 180f;
            navMeshAgent.height = 0.8f;
            navMeshAgent.radius = 0.2f;
            navMeshAgent.isStopped = true;
            navMeshAgent.ResetPath();

            ChangeState(EnemyState.Searching,null);
        }

        public override void End()
        {
            base.End();
            StopAllCoroutines();

            if(motion != null)
            {
                UnityEngine.Object.Destroy(motion);
                motion = null;
            } 

            if(curTween != null)
            {
                curTween.Kill();
                curTween = null;
            }

            // Resetting to None lets Begin's later ChangeState(Searching) take effect, since
            // ChangeState ignores a request for the state it is already in.
            state = EnemyState.None;

            if(aoeEffectCtr != null)
            {
                aoeEffectCtr.StopEffect();
                aoeEffectCtr = null;
            }
        }

        public override void TriggerIn(UnitBehaviour ub)
        {
            base.TriggerIn(ub);
        }
        public override void TriggerOut(UnitBehaviour ub)
        {
            base.TriggerOut(ub);
        }

        /// <summary>
        /// Timeline: 0.9 s wind-up, aoeEnemyAttackBeforeTime of charge while the range shrinks, 0.6
        /// s strike, an aoeEnemyAttackTime damage window, aoeEnemyAttackAfterTime of recovery, then
        /// back to Searching. The motion component is destroyed here but the field keeps the
        /// reference.
        /// </summary>
        IEnumerator AttackTarget(Transform target)
        {
            if(motion != null)
            {
                UnityEngine.Object.Destroy(motion);
            }

            navMeshAgent.isStopped = true;
            navMeshAgent.ResetPath();

            // The target must carry a UnitBehaviour; it is read every frame of the damage window.
            var ub = target.GetComponent<UnitBehaviour>();
            AssetPoolingBase<EffectAssetManager>.Instance.CreateEffect("Enemy_RangeAttack_Yuan", this.transform, (o) =>
            {
                aoeEffectCtr = o.AddMissingComponent<EnemyAoeEffectCtr>();
                aoeEffectCtr.Init(this.transform.position);
            });

            // Waits one frame at a time until the CreateEffect callback has assigned the effect
            // controller.
            while(aoeEffectCtr == null)
            {
                yield return 0;
            }

            this.animController.CrossAnimation("FW_Action01", WrapMode.Once, 0, 0.5f, 1f);
            yield return new WaitForSeconds(0.9f);
            this.animController.CrossAnimation("FW_Action02", WrapMode.Loop, 0, 0.5f, 1f);
            aoeEffectCtr.RangeDownAnim(GameSetting.Instance.aoeEnemyAttackBeforeTime);

            AssetPoolingBase<AudioAssetManager>.Instance.Play(SoundType.GetEffect("fanweigongji"), false);
            yield return new WaitForSeconds(GameSetting.Instance.aoeEnemyAttackBeforeTime);
            this.animController.CrossAnimation("FW_Action03", WrapMode.Once, 0, 0.5f, 1f);
            yield return new WaitForSeconds(0.6f);
            this.animController.CrossAnimation("FW_Action04", WrapMode.Loop, 0, 0.5f, 1f);
            aoeEffectCtr.PlayEffect();
            aoeEffectCtr.RangeUpAnim(GameSetting.Instance.aoeEnemyAttackEffectTime);

            Debug.DrawRay(transform.position, Vector3.forward, Color.red, GameSetting.Instance.aoeEnemyAttackTime);
            float time = 0;
            // The enemy list is taken once when the window opens, so enemies created later are not
            // checked; each frame, any listed enemy closer than aoeEnemyDamageRange is told to
            // die.
            List<Enemy_Control> enemyList = GetEnemysNearby();
            while (time < GameSetting.Instance.aoeEnemyAttackTime)
            {
                for (int i = 0; i < enemyList.Count; i++)
                {
                    if (Vector3.Distance(enemyList[i].transform.position, transform.position) < GameSetting.Instance.aoeEnemyDamageRange)
                    {
                        enemyList[i].ChangeState(Enemy_Control.EnemyState.Die, null);
                    }
                }

                // When the player is in range the coroutine ends right here, so the effect stop
                // and the return to Searching below are not reached and the state stays
                // AttackTarget.
                if (Vector3.Distance(ub.transform.position, transform.position) < GameSetting.Instance.aoeEnemyDamageRange)
                {
                    if(ub.FSM.CurrentStateId != (int)PlayerStates.Dead)
                    {
                        ub.SwicthTo((int)PlayerStates.Dead, P_DeadState.DeadType.Freeze);
                    }
                    
                    yield break;
                }

                // The window is measured in accumulated frame time, so it ends on the first frame
                // at or past aoeEnemyAttackTime.
                time += Time.deltaTime; 
                yield return 0;
            }
            aoeEffectCtr.StopEffect();
            aoeEffectCtr = null;
            this.animController.CrossAnimation("FW_ActionEase", WrapMode.Loop, 0, 0.5f, 1f);
            yield return new WaitForSeconds(GameSetting.Instance.aoeEnemyAttackAfterTime);

            ChangeState( EnemyState.Searching, null);
        }

        /// <summary>
        /// Returns the component of every scene item of the Enemy or Enemy_Invisible type; the
        /// distance test is done by AttackTarget.
        /// </summary>
        List<Enemy_Control> GetEnemysNearby()
        {
            List<ScenceInteractItem> list = MBSingleton<ScenceInteractObjectManager>.Instance.GetItemsByType(new InteractItemType[] { InteractItemType.Enemy, InteractItemType.Enemy_Invisible });
            return list.Select(x => x.GetComponent<Enemy_Control>()).ToList();
        }

        /// <summary>
        /// Re-issues the spawn destination every searchInterval until within 0.1 units, at walking
        /// speed.
        /// </summary>
        IEnumerator Searching()
        {
            animController.CrossAnimation("Go");
            while (Vector3.Distance(this.transform.position, bornPos) > 0.1f)
            {
                navMeshAgent.speed = GameSetting.Instance.aoeEnemyWalkSpeed;
                navMeshAgent.isStopped = false;
                navMeshAgent.SetDestination(bornPos);
                yield return new WaitForSeconds(searchInterval);
            }

            navMeshAgent.ResetPath();
            // Waits until the rotation tween completes before starting patrol.
            yield return StartCoroutine(RotateTo(bornEuler));

            // A move parameter selects path patrol. Without one, simpleData must parse as a float
            // turn interval, or float.Parse throws.
            var param = ownerSII.InnerData.GetParam<IIParam_Move>();
            if (param != null)
            {
                PathMoveControl pathMove = gameObject.AddMissingComponent<PathMoveControl>();
                pathMove.Move(param);
                motion = pathMove;
            }
            else
            {
                var interval = float.Parse(ownerSII.InnerData.simpleData, CultureInfo.InvariantCulture);
                // Passed to StandRotateControl as it stands, without parsing.
                var angles = ownerSII.InnerData.simpleData2;

                StandRotateControl standRotateCtrl = gameObject.AddMissingComponent<StandRotateControl>();
                standRotateCtrl.Rotate(interval, angles);
                motion = standRotateCtrl;
            }

            // Once a player is seen, ChangeState stops this coroutine at the next yield.
            while (state == EnemyState.Searching)
            {
                var playerTransForm = GetEyeTarget();
                if (playerTransForm != null)
                {
                    ChangeState(EnemyState.FollowTarget, playerTransForm);
                }
                yield return new WaitForSeconds(searchInterval);
            }
        }

        /// <summary>
        /// Casts a horizontal fan of rays from eye height and returns the first player hit scanning
        /// left to right, or null. With lookAngle 90 the rays run from 45 degrees left of forward
        /// to 45 degrees right.
        /// </summary>
        Transform GetEyeTarget()
        {
            Vector3 eyePos = transform.position;
            eyePos.y += eyeHeight; // 眼睛距离地面高度
                                   // --- 核心逻辑：计算射线方向 ---
                                   // 1. 获取敌人面朝的方向
            Quaternion facing = Quaternion.Euler(0, -lookAngle * 0.5f, 0);
            Vector3 baseDirection = facing * transform.forward;
            // 2. 设置射线检测的层级
            int eyeLayer = 1 << LayerDefine.Wall | 1 << LayerDefine.LocalPlayer | 1 << LayerDefine.Default;
            RaycastHit hit;
            // With 90 degrees and 30 steps, the rays are 3 degrees apart. i runs to 30, so the
            // last ray is at 90 degrees and the right edge is checked too.
            float dir_interval = lookAngle / SearchDensity;
            Transform playerTransform = null;
            for (int i = 0; i <= SearchDensity; i++)
            {
                var angle = i * dir_interval;
                Vector3 rayDirection = Quaternion.Euler(0, angle, 0) * baseDirection;

                Ray ray = new Ray(eyePos, rayDirection);

                if (Physics.Raycast(ray, out hit, GameSetting.Instance.aoeEnemyEyeRange, eyeLayer))
                {
                    Debug.DrawRay(eyePos, hit.point - eyePos, Color.red, searchInterval);
                    // 射线碰到了东西
                    if (hit.transform.gameObject.layer == LayerDefine.LocalPlayer)
                    {
                        playerTransform = hit.transform;
                        break;
                    }
                }
                else
                {
                    Debug.DrawRay(eyePos, rayDirection * GameSetting.Instance.aoeEnemyEyeRange, Color.yellow, searchInterval); // 黄色射线代表视线安全
                }
            }

            return playerTransform;
        }

        /// <summary>
        /// Each tick: leave for Searching if the level end is clear, drop to FindTarget on losing
        /// sight, switch to AttackTarget within aoeEnemyAttackDistance, otherwise keep the agent
        /// heading to the target's current position at run speed.
        /// </summary>
        IEnumerator FollowTarget(Transform target)
        {
            if(motion != null)
            {
                UnityEngine.Object.Destroy(motion);
            }

            animController.CrossAnimation("Run");
            while (state == EnemyState.FollowTarget)
            {
                if (EndPoint_Control.IsClear)
                {
                    ChangeState(EnemyState.Searching, null);
                    yield break;
                }

                // Facing the target first centres the view fan on it, so the sight check tests the
                // direction being chased.
                this.transform.LookAt(target);
                var playerTransForm = GetEyeTarget();
                if (playerTransForm == null)
                {
                    ChangeState(EnemyState.FindTarget, null);
                }
                else
                {
                    if(Vector3.Distance(this.transform.position, playerTransForm.position) < GameSetting.Instance.aoeEnemyAttackDistance)
                    {
                        ChangeState(EnemyState.AttackTarget, playerTransForm.transform);
                        yield break;
                    }

                    // Stops any rotation tween left running so it does not turn the transform
                    // while the agent steers.
                    if(curTween != null)
                    {
                        curTween.Kill();
                    }

                    navMeshAgent.speed = GameSetting.Instance.aoeEnemyRunSpeed;
                    navMeshAgent.isStopped = false;
                    navMeshAgent.SetDestination(target.position);
                }
                yield return new WaitForSeconds(searchInterval);
            }
        }

        /// <summary>
        /// Stands still and runs StandSearching alongside this loop; seeing the player switches to
        /// FollowTarget, which stops both.
        /// </summary>
        IEnumerator FindTarget()
        {
            if (motion != null)
            {
                UnityEngine.Object.Destroy(motion);
            }
            navMeshAgent.isStopped = true;
            navMeshAgent.ResetPath();
            animController.CrossAnimation("Standby");
            StartCoroutine("StandSearching");
            while (state == EnemyState.FindTarget)
            {
                var playerTransForm = GetEyeTarget();
                if (playerTransForm != null)
                {
                    ChangeState(EnemyState.FollowTarget, playerTransForm);
                }
                yield return new WaitForSeconds(searchInterval);
            }
        }

        IEnumerator StandSearching()
        {
            while(state == EnemyState.FindTarget)
            {
                yield return new WaitForSeconds(findInterval);
                // Turns 91 degrees one way, then 179 back, ending 88 degrees past the starting
                // yaw. The waits do not wait for the tweens, which run at aoeEnemyTurnSpeed.
                RotateSelf(-90 - 1f);
                yield return new WaitForSeconds(findInterval * 2);
                RotateSelf(90 + 89f);
                yield return new WaitForSeconds(findInterval * 2);
                // Once this change is made, ChangeState stops this coroutine as well, so the loop
                // does not repeat.
                ChangeState(EnemyState.Searching, null);
            }
        }

 

        /// <summary>
        /// Adds the angle to the current yaw and tweens there without waiting; with SetSpeedBased
        /// the aoeEnemyTurnSpeed argument is a rate in degrees per second, not a duration.
        /// </summary>
        void RotateSelf(float angle)
        {
            animController.CrossAnimation("Go");
            Vector3 euler = this.transform.eulerAngles; 
            euler.y += angle;
            curTween = this.transform.DORotate(euler, GameSetting.Instance.aoeEnemyTurnSpeed).SetSpeedBased().SetEase(Ease.Linear).SetAutoKill(true).OnComplete(() =>
            {
                animController.CrossAnimation("Standby");
            });

        }

        /// <summary>
        /// Yields until the tween's OnComplete clears the flag, then one more frame.
        /// </summary>
        IEnumerator RotateTo(Vector3 euler)
        {
            bool turning = true;
            animController.CrossAnimation("Go");
            curTween = this.transform.DORotate(euler, GameSetting.Instance.aoeEnemyTurnSpeed).SetSpeedBased().SetEase(Ease.Linear).SetAutoKill(true).OnComplete(() =>
            {
                animController.CrossAnimation("Standby");
                turning = false;
            });
            while(turning)
            {
                yield return 0;
            }
            yield return 0;
        }

        /// <summary>
        /// Moves the transform directly with a speed-based tween at aoeEnemyRunSpeed rather than
        /// through the NavMeshAgent, and yields until it completes.
        /// </summary>
        IEnumerator RunTo(Vector3 pos)
        {
            bool running = true;
            animController.CrossAnimation("Run");
            curTween = this.transform.DOMove(pos, GameSetting.Instance.aoeEnemyRunSpeed).SetSpeedBased().SetEase(Ease.Linear).SetAutoKill(true).OnComplete(() =>
            {
                animController.CrossAnimation("Standby");
                running = false;
            });
            while (running)
            {
                yield return 0;
            }
            yield return 0;
        }

        /// <summary>
        /// Ignored during an attack; while already following, ChangeState ignores the call, so the
        /// chased target does not change.
        /// </summary>
        void OnHearedPlayer(UnitBehaviour ub)
        {
            if(state != EnemyState.AttackTarget)
            {
                ChangeState(EnemyState.FollowTarget, ub.transform);
            }
        }
    }  
}
