/*
 * Level setup state. Enter resets time scale and starts a coroutine on the owner. At the end of
 * the frame the coroutine places the player on the first StartPoint and creates the follow camera.
 * It reads the control mode from the start point's data and sets up an orthographic overlook
 * camera. Last it adds foot effects and switches to Stand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using renbezo.levelmaker;
namespace cytazo.indiegame
{
    public class P_PrepareState : P_BaseState
    {
        public P_PrepareState()
        {


        }
        public override void SendParam(object param)
        {
            base.SendParam(param);

        }
        public override void Enter(UnitBehaviour owner)
        {
            base.Enter(owner);

            // Resets time scale to 1 so scaled waits and tweens run from the start of the level.
            Time.timeScale = 1;

            owner.StartCoroutine(OnEnter(owner));

        }

        IEnumerator OnEnter(UnitBehaviour owner)
        {
            // Waits until the end of the current frame before looking up scene items.
            yield return new WaitForEndOfFrame();

            List<ScenceInteractItem> transItems = ScenceInteractObjectManager.Instance.GetItemsByType(InteractItemType.StartPoint);
            if (transItems.Count == 0)
            {
                Debug.LogError("Not Find StartPoint!");
            }
            // The first StartPoint returned is used, whatever the count.
            ScenceInteractItem startPoint = transItems[0];
            owner.transform.position = startPoint.transform.position;
            owner.transform.rotation = startPoint.transform.rotation;

            RuntimeGlobalValue_C.FollowCameraObj = GameObject.Instantiate(AssetLoader.Instance.LoadAsset<GameObject>("Main3DCamera"));
            RuntimeGlobalValue_C.BlurBox = RuntimeGlobalValue_C.FollowCameraObj.GetComponent<ImageEffect_BlurBox>();

            FollowCameraBase.CameraParam cp = new FollowCameraBase.CameraParam();
            cp.lookAtTarget = owner.transform;

            // simpleData must hold an integer enum value; non-numeric text makes int.Parse throw.
            MoveParam.Mode = (MoveParam.EControlMode)int.Parse(startPoint.InnerData.simpleData);

            if (MoveParam.Mode == MoveParam.EControlMode.OverLook)
            {
                cp.initPos = new Vector3(-10.09f, 11.01f, -1.096f);
                cp.initRot = new Vector3(45, 90, 0);
                // OverLook sets the start pitch to the camera's y rotation, 90; other modes get 0.
                MoveParam.StartPicth = cp.initRot.y;
            }
            else
            {
                cp.initPos = new Vector3(4.43f, 0.58f, 0f);
                cp.initRot = new Vector3(0, -90, 0);
                MoveParam.StartPicth = 0;
            }

            // Orthographic size comes from cameraFOV1.
            cp.size = Singleton<GameSetting>.Instance.cameraFOV1;
            cp.isOrthographic = true;

            FollowCameraBase.SetCamera<FollowCamera_Overlook>(cp);

            owner.AnimStats._animation.gameObject.AddComponent<FootEffectControl>();

            //进入standstate

            owner.SwicthTo((int)ControlState.Stand);
        }

        public override void Run(UnitBehaviour owner)
        {
            base.Run(owner);
        }
        public override void Exit(UnitBehaviour owner)
        {
            base.Exit(owner);
        }
    }
}
