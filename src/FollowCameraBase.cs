/*
 * Places a camera relative to a target using a CameraParam, which holds an offset and rotation in
 * the target's local space, an optional smoothing time and projection settings. FixCamera either
 * snaps the camera at once or starts a smoothing phase through BeginSmooth, and always applies the
 * projection. The static SetCamera helpers swap the follow component on the shared camera object
 * for a new T and pass it the parameters.
 */
using UnityEngine;


#region 相机参数
public class FollowCameraBase : MonoBehaviour
{
    public class CameraParam
    {
        /// <summary>
        /// 跟随目标(相机将以目标为基准点.valInWorld)
        /// </summary>
        public Transform lookAtTarget;

        /// <summary>
        /// 相对目标转换矩阵的局部坐标offset
        /// offset + lookAtTarget.position == real camera positon
        /// </summary>
        public Vector3 initPos;

        /// <summary>
        /// 局部旋转offset
        /// </summary>
        public Vector3 initRot;

        /// <summary>
        /// 为不为0的时候将缓慢的移动到设置的位置
        /// </summary>
        public float smoothTime = 0;

        public bool isOrthographic = false;
        public float fov = 45;
        public float size = 20f;    // 正视图的size

        public Vector3 GetPosInWorld()
        {
            // TransformPoint applies the target's rotation and scale, not just its position. A
            // target at (0,0,10) turned 180° about Y with initPos (0,2,-5) gives (0,2,15). Without
            // a target the result is the origin.
            if (lookAtTarget)
                return lookAtTarget.TransformPoint(initPos);
            return Vector3.zero;
        }

        public Vector3 GetRotInWorld(bool dependOnTargetRot = false)
        {
            if (dependOnTargetRot)
            {
                // Turns initRot's forward direction by the target's rotation and rebuilds a
                // rotation with world up, so any roll in initRot is lost. Needs lookAtTarget set.
                return Quaternion.LookRotation(lookAtTarget.TransformDirection(Quaternion.Euler(initRot) * Vector3.forward)).eulerAngles;
            }
            return initRot;
        }
    }
    #endregion

    public CameraParam inputParam;
    private bool _enableFollow = false;
    public bool enableFollow
    {
        get { return _enableFollow; }
        // Enabling follow starts a 1.5 s smoothing phase. Awake writes the field directly and so
        // starts none.
        set { _enableFollow = value; if (_enableFollow) BeginSmooth(1.5f); }
    }

    public bool targetTurboMode { get; set; }

    public float _smoothTime = 0f;
    public float _smoothPercent = 1f;
    public bool startSmooth { get; set; }

    /// <summary>
    /// 生命周期
    /// </summary>
    public virtual void Awake()
    {
        targetTurboMode = false;
        _enableFollow = true;
    }

    /// <summary>
    /// /一切参数都集合于这个类里面
    /// </summary>
    public virtual void FixCamera(CameraParam cp)
    {
        this.inputParam = cp;
        if (inputParam.smoothTime == 0) //不带过渡
        {
            transform.position = inputParam.GetPosInWorld();
            transform.eulerAngles = inputParam.GetRotInWorld(true);
        }
        else    //带过渡
        {
            BeginSmooth(inputParam.smoothTime);
        }
        // Requires a Camera on the same object. Projection changes apply at once, even when the
        // position is smoothed.
        Camera c = GetComponent<Camera>();
        if (inputParam.isOrthographic)
        {
            c.orthographic = true;
            c.orthographicSize = inputParam.size;
        }
        else
        {
            c.orthographic = false;
            c.fieldOfView = inputParam.fov;
        }
    }

    /// <summary>
    /// 开始过渡
    /// </summary>
    public virtual void BeginSmooth(float smoothTime)
    {
        _smoothTime = smoothTime;
        // Only records the duration and resets progress to 0; nothing in this class advances
        // _smoothPercent.
        _smoothPercent = 0f;
    }

    /// <summary>
    /// 相机对准目标
    /// </summary>
    public static void SetCamera<T>(Transform target, Vector3 pos, Vector3 rot) where T : FollowCameraBase
    {
        RuntimeGlobalValue_C.FollowCamera = RuntimeGlobalValue_C.FollowCameraObj.GetComponent<FollowCameraBase>();
        if (RuntimeGlobalValue_C.FollowCamera)
            GameObject.Destroy(RuntimeGlobalValue_C.FollowCamera);
        RuntimeGlobalValue_C.FollowCamera = RuntimeGlobalValue_C.FollowCameraObj.AddComponent<T>();
        CameraParam param = new CameraParam();
        param.lookAtTarget = target;
        param.initPos = pos;
        param.initRot = rot;
        // A smooth time of 0 makes FixCamera snap immediately.
        param.smoothTime = 0;
        RuntimeGlobalValue_C.FollowCamera.FixCamera(param);
    }

    /// <summary>
    /// 相机对准目标 扩展
    /// </summary>
    public static void SetCamera<T>(CameraParam param) where T : FollowCameraBase
    {
        RuntimeGlobalValue_C.FollowCamera = RuntimeGlobalValue_C.FollowCameraObj.GetComponent<FollowCameraBase>();
        if (RuntimeGlobalValue_C.FollowCamera)
            GameObject.Destroy(RuntimeGlobalValue_C.FollowCamera);
        RuntimeGlobalValue_C.FollowCamera = RuntimeGlobalValue_C.FollowCameraObj.AddComponent<T>();
        RuntimeGlobalValue_C.FollowCamera.FixCamera(param);
    }
}
