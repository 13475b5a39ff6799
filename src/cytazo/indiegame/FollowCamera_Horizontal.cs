/*
 * A follow camera that changes global scene settings while it exists. In Awake it saves the scene
 * fog settings and its own field of view, switches to white exponential-squared fog with a 60-unit
 * far clip, adds a sphere collider, creates a "lookAt" point under the target, and starts a
 * coroutine that spawns short-lived pooled effects on the camera. In each LateUpdate while
 * following, it moves to inputParam's world position, looks at that point, and eases the field of
 * view toward 80 in turbo mode or 60 otherwise. OnDestroy restores the saved fog and field of view
 * and removes what Awake created.
 */
using DG.Tweening;
using UnityEngine;
using System;
using System.Collections;

namespace cytazo.indiegame
{
    public class FollowCamera_Horizontal : FollowCameraBase
    {
        public Transform lookAtPoint;

        private Vector3 _curPos;
        private Quaternion _curRot;
        private GameObject effectOj;
        private SphereCollider _collider;

        /// <summary>
        /// Saved copies of the global fog settings, restored in OnDestroy. Awake overwrites these
        /// initial values.
        /// </summary>
        private bool fog;
        private Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        private FogMode fogMode = FogMode.Linear;
        private float fogDensity = 0.01f;
        private float fogStartDistance;
        private float fogEndDistance = 300f;
        private float fieldOfView = 45f;

        /// <summary>
        /// Range, in seconds, of the random wait between effects.
        /// </summary>
        public float intervalMin = 1f;
        public float intervalMax = 3f;

        public override void Awake()
        {
            base.Awake();

            Camera cc = GetComponent<Camera>();

            cc.farClipPlane = 60f;
            cc.backgroundColor = Color.white;

            fog = RenderSettings.fog;
            fogColor = RenderSettings.fogColor;
            fogMode = RenderSettings.fogMode;
            fogDensity = RenderSettings.fogDensity;
            fogStartDistance = RenderSettings.fogStartDistance;
            fogEndDistance = RenderSettings.fogEndDistance;
            // Saving has to come before the overwrite below, or OnDestroy would restore this
            // camera's own fog.
            fieldOfView = cc.fieldOfView;

            RenderSettings.fog = true;
            RenderSettings.fogColor = Color.white;
            RenderSettings.fogMode = FogMode.ExponentialSquared;
            RenderSettings.fogDensity = 0.025f;
            RenderSettings.fogStartDistance = 0;
            RenderSettings.fogEndDistance = 300;

            // Added here and destroyed in OnDestroy, so it does not stay on the camera object.
            _collider = gameObject.AddComponent<SphereCollider>();

            // Started by name so that OnDestroy can stop it by the same name.
            StartCoroutine("EffectChecking");

            // Reads inputParam and its lookAtTarget, so both must already be set when Awake runs.
            transform.position = inputParam.GetPosInWorld();
            lookAtPoint = new GameObject("lookAt").transform;
            lookAtPoint.parent = inputParam.lookAtTarget;
            lookAtPoint.localPosition = inputParam.initRot;
            lookAtPoint.rotation = Quaternion.identity;
        }

        private   void OnDestroy()
        {
            StopCoroutine("EffectChecking");
            Destroy(effectOj);

            var camera = GetComponent<Camera>();
            // Undoes the field-of-view changes made by SpeedUp and SpeedDown.
            camera.fieldOfView = fieldOfView;

            if (lookAtPoint) Destroy(lookAtPoint.gameObject);
            Destroy(_collider);

            RenderSettings.fog = fog;
            RenderSettings.fogColor = fogColor;
            RenderSettings.fogMode = fogMode;
            RenderSettings.fogDensity = fogDensity;
            RenderSettings.fogStartDistance = fogStartDistance;
            RenderSettings.fogEndDistance = fogEndDistance;
        }

        private   IEnumerator EffectChecking()
        {
            while (true)
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range(intervalMin, intervalMax));
                // The integer form of Random.Range excludes the upper bound, so id is 1, 2 or 3.
                int id = UnityEngine.Random.Range(1, 4);
                AssetPoolingBase<EffectAssetManager>.Instance.CreateEffect("jingtoushuidi_" + id, this.transform, (o) =>
                {
                    AssetPoolingBase<EffectAssetManager>.Instance.DestroyEffect(o, 1.5f);
                });
                // Each cycle lasts the random wait plus 1.5 s, which is 2.5 to 4.5 s with the
                // default interval.
                yield return new WaitForSeconds(1.5f);
            }
        }

        private   void SpeedUp()
        {
            var camera = GetComponent<Camera>();
            // Rises at 60 degrees per second and snaps to 80 on the next frame once reached. From
            // 60, this takes about a third of a second.
            if (camera.fieldOfView < 80) camera.fieldOfView += Time.deltaTime * 60;
            else camera.fieldOfView = 80;
        }

        private   void SpeedDown()
        {
            var camera = GetComponent<Camera>();
            // Falls at 30 degrees per second. A starting field of view below 60 snaps straight up
            // to 60.
            if (camera.fieldOfView > 60) camera.fieldOfView -= Time.deltaTime * 30;
            else camera.fieldOfView = 60;
        }

        private   void LateUpdate()
        {
            // enableFollow and targetTurboMode come from FollowCameraBase.
            if (enableFollow && inputParam.lookAtTarget)
            {
                if (targetTurboMode) SpeedUp();
                else SpeedDown();

                transform.position = inputParam.GetPosInWorld();
                transform.LookAt(lookAtPoint);
            }
        }
        
    }
}
