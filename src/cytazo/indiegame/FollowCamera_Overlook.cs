/*
 * A follow camera that keeps a fixed offset from its target and a fixed rotation, both taken from
 * inputParam and set every LateUpdate while following. In Awake it adds extras by level name.
 * Levels whose name starts with "Level-2" turn on the child "Camera_Effect01" stretched to the
 * screen aspect. Levels whose name starts with "Level-5" get a DrawLineEffect component.
 */
using DG.Tweening;
using UnityEngine;
using System;
using FSM;
using cytazo.indiegame;
using renbezo.levelmaker;
using AppCheck;



namespace cytazo.indiegame
{
    public class FollowCamera_Overlook : FollowCameraBase
    {

        public override void Awake()
        {
            base.Awake();

            if (RuntimeGlobalValue.CurrentLevelName.StartsWith("Level-2"))
            {
                var trans = Helper.FindChildByName(this.transform, "Camera_Effect01");
                // The aspect is divided by 16:9, so a 16:9 screen gives 1 and an aspect of 2.0
                // gives 1.125.
                var scale = Camera.main.aspect * 1080 / 1920;
                trans.transform.localScale = new Vector3(scale, 1, 1);
                trans.gameObject.SetActive(true);
            }
            else if (RuntimeGlobalValue.CurrentLevelName.StartsWith("Level-5"))
            {
                gameObject.AddComponent<DrawLineEffect>();
            }
        }

        private void LateUpdate()
        {
            if (!enableFollow) return;
            if (inputParam == null || !inputParam.lookAtTarget) return;

            Update_Normal();
        }

        private   void Update_Normal()
        {
            transform.position = inputParam.lookAtTarget.position + inputParam.initPos;
            transform.eulerAngles = inputParam.initRot;
        }

        /// <summary>
        /// Swaps only the target; the offset and rotation stay as they are.
        /// </summary>
        public void ChangeTarget(Transform trans)
        {
            inputParam.lookAtTarget = trans;
        }
    }
}
