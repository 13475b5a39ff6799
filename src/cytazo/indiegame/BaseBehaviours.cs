/*
 * Defines the behaviour components for the player, enemies and friends on top of UnitBehaviour. It
 * also defines MoveParam, which turns a joystick vector into a speed, a walk/run choice and a
 * facing angle. PlayerBehaviour adds listeners to the main UI's joystick and A button in Awake and
 * removes those same delegates in OnDestroy. Joystick moves update one shared MoveParam and switch
 * the state machine to Move, and releasing the stick switches it to Stand. SetUpFSM registers the
 * five player states under the State_ constants that these handlers switch between.
 */
using UnityEngine;
using UnityEngine.Events;

namespace cytazo.indiegame
{
    public class BaseBehaviour : UnitBehaviour
    {
        public override void Awake()
        {
            base.Awake();
        }

        public virtual BaseBehaviour Clone(System.Type childType)
        {
            // AddComponent adds a new component of childType to the same GameObject. The cast
            // gives null if that component does not derive from BaseBehaviour.
            return gameObject.AddComponent(childType) as BaseBehaviour;
        }

        public int ID
        {
            // GetInstanceID differs for each live object, so two behaviours on one GameObject
            // still get different IDs.
            get { return GetInstanceID(); }
        }
    }

    public class PlayerBehaviour : BaseBehaviour
    {
        const int State_Prepare = 0;
        const int State_Stand = 1;
        const int State_Move = 2;
        const int State_Clear = 3;
        const int State_Dead = 4;

        public float centerHeight;
        public float radius;

        public PathFinding PathControl { get; private set; }

        public System.Action OnABtnPressed;
        public System.Action OnABtnDown;
        public System.Action OnABtnUp;

        public bool enableControl = true;
        public MoveParam curMoveParam { get; private set; }

        /// <summary>
        /// The main UI can outlive this player, so the listeners added to it in Awake are removed
        /// in OnDestroy.
        /// </summary>
        UI_Main mainUI;
        /// <summary>
        /// The lambdas are kept in fields because RemoveListener in OnDestroy needs the exact
        /// delegate instances that AddListener received.
        /// </summary>
        UnityAction<Vector2> moveListener;
        UnityAction moveEndListener, pressedListener, downListener, upListener;

        public override BaseBehaviour Clone(System.Type childType)
        {
            // Both branches return the same reference typed as BaseBehaviour; the cast only tests
            // whether it is a PlayerBehaviour.
            var bb = base.Clone(childType);

            var pb = bb as PlayerBehaviour;
            if (pb == null)
            {
                return bb;
            }
            return pb;
        }

        public override void Awake()
        {
            base.Awake();

            PathControl = GetComponent<PathFinding>();

            // 需要提前进入待机状态，不然会和动画等待略冲突
            SwicthTo(State_Prepare);

            // Awake depends on UIManager already holding a UI_Main. If GetUI returns another type,
            // the cast gives null and the joystick access below throws.
            var ui = MBSingleton<UIManager>.Instance.GetUI("UI_Main") as UI_Main;
            mainUI = ui;
            curMoveParam = new MoveParam();
            var joystick = ui.joystick;
            // The assignment inside the call stores the lambda in moveListener and passes that
            // same instance to AddListener.
            joystick.onMove.AddListener(moveListener = (dir) =>
            {
                if (!enableControl)
                {
                    return;
                }

                // One MoveParam instance is reused, so curMoveParam always holds the latest stick
                // direction handed to the Move state.
                curMoveParam.SetParam(dir);
                SwicthTo(State_Move, curMoveParam);
            });
            joystick.onMoveEnd.AddListener(moveEndListener = () =>
            {
                // Releasing the stick returns to Stand even while enableControl is false, because
                // this handler does not check it.
                SwicthTo(State_Stand);
            });

            var aBtn = ui.aBtn;
            aBtn.onPressed.AddListener(pressedListener = () => {
                if (!enableControl)
                {
                    return;
                }

                if (OnABtnPressed != null)
                {
                    OnABtnPressed.Invoke();
                }
            });
            // Down and up are forwarded whatever enableControl is, unlike the pressed event above.
            aBtn.onDown.AddListener(downListener = () => {
                if (OnABtnDown != null)
                {
                    OnABtnDown.Invoke();
                }
            });
            aBtn.onUp.AddListener(upListener = () => {
                if (OnABtnUp != null)
                {
                    OnABtnUp.Invoke();
                }
            });

            var collider = GetComponent<CharacterController>();
            // Half the controller's height and its radius are copied once here; later changes to
            // the collider do not update these fields.
            centerHeight = collider.height * 0.5f;
            radius = collider.radius;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (mainUI != null)
            {
                mainUI.joystick.onMove.RemoveListener(moveListener);
                mainUI.joystick.onMoveEnd.RemoveListener(moveEndListener);
                mainUI.aBtn.onPressed.RemoveListener(pressedListener);
                mainUI.aBtn.onDown.RemoveListener(downListener);
                mainUI.aBtn.onUp.RemoveListener(upListener);
            }
            // The follow camera object is destroyed together with the player.
            UnityEngine.Object.Destroy(RuntimeGlobalValue_C.FollowCameraObj);
        }

        protected override void SetUpFSM()
        {
            base.SetUpFSM();
            // Each key is a State_ constant that SwicthTo uses to pick the state.
            FSM.AddState(State_Prepare, new P_PrepareState());
            FSM.AddState(State_Stand, new P_StandState());
            FSM.AddState(State_Move, new P_MoveState());
            FSM.AddState(State_Clear, new P_ClearState());
            FSM.AddState(State_Dead, new P_DeadState());
        }
    }

    public class MoveParam
    {
        public enum EControlMode
        {
            OverLook = 1,   // 俯视，8方向
            Horizontal = 2, // 横屏，2方向
        }

        /// <summary>
        /// Both fields are static, so every MoveParam shares one control mode and one pitch offset.
        /// </summary>
        public static EControlMode Mode;
        public static float StartPicth;

        public enum EMoveType
        {
            Walk = 0,
            Run = 1,
        }

        const float MoveToRunThreshold = 0.4f;

        Vector2 joystickDir;

        public void SetParam(Vector2 dir)
        {
            joystickDir = dir;
        }

        public float SpeedFactor
        {
            get
            {
                // Horizontal mode always reports full speed. OverLook uses the stick deflection
                // instead: (0.3, 0.4) gives 0.5.
                if (Mode == EControlMode.Horizontal)
                {
                    return 1.0f;
                }

                return joystickDir.magnitude;
            }
        }

        public EMoveType MoveType
        {
            get
            {
                // With a 0.4 threshold, a deflection of 0.5 runs and 0.3 walks; Horizontal mode
                // therefore always runs.
                if (SpeedFactor >= MoveToRunThreshold)
                {
                    return EMoveType.Run;
                }

                return EMoveType.Walk;
            }
        }

        public float Pitch
        {
            get
            {
                // The angle is measured from straight up. Vector2.Angle gives 0 to 180, and the
                // sign of x makes right positive and left negative, so (1,0) gives 90 and (-1,0)
                // gives -90 before StartPicth is added. x = 0 counts as left, so straight down
                // gives -180.
                float angle = Vector2.Angle(Vector2.up, joystickDir.normalized) * (joystickDir.x > 0 ? 1 : -1) + StartPicth;
                if (Mode == EControlMode.OverLook)
                {
                    // Snaps to the nearest multiple of 45. For example, 100 has mod 10 and becomes
                    // 90, and 70 has mod 25 and becomes 90. C# keeps the sign in %, so -70 has mod
                    // -25 and becomes -90.
                    var mod = angle % 45f;
                    angle -= mod;
                    if (mod > 22.5f)
                    {
                        angle += 45f;
                    }
                    else if (mod < -22.5f)
                    {
                        angle -= 45f;
                    }
                }
                else if (Mode == EControlMode.Horizontal)
                {
                    // Only the sign is kept: a positive angle faces 0, a negative one faces 180,
                    // and exactly 0 stays 0.
                    if (angle > 0)
                    {
                        angle = 0;
                    }
                    else if (angle < 0)
                    {
                        angle = 180;
                    }
                }

                return angle;
            }
        }
    }

    public class EnemyBehaviour : BaseBehaviour
    {
        public override BaseBehaviour Clone(System.Type childType)
        {
            var bb = base.Clone(childType);

            // This follows PlayerBehaviour.Clone: the added component is returned as it is,
            // whether or not it is an EnemyBehaviour.
            var eb = bb as EnemyBehaviour;
            if (eb == null)
            {
                return bb;
            }

            return eb;
        }
    }

    public class FriendBehaviour : BaseBehaviour
    {
        public override BaseBehaviour Clone(System.Type childType)
        {
            var bb = base.Clone(childType);

            var fb = bb as FriendBehaviour;
            if (fb == null)
            {
                return bb;
            }

            return fb;
        }
    }
}
