/*
 * Spawns pooled footstep effects, plus a sound when inWater is set, at the character's toe bones,
 * driven by animation events that Start adds to the walk and run clips. Start picks the effect
 * names and duration from the current level name and attaches a shadow object in some levels. It
 * also looks up the bones. Each OnWalkEffect or OnRunEffect call then requests an effect and
 * places it under the named foot. It hands the effect a FootEffect that animates over
 * effectDuration, after which the pool takes the object back.
 */
using UnityEngine;

namespace cytazo.indiegame
{
	public class FootEffectControl : MonoBehaviour
	{
        /// <summary>
        /// These bone names are also the event parameters, so the effect handlers tell the feet
        /// apart by comparing the parameter with them.
        /// </summary>
        const string footPos_L  = "Bip001 L Toe0";
        const string footPos_R  = "Bip001 R Toe0";

        public string footEffect_walk = "S01_FogSpread";
        public string footEffect_run = "S01_FogSpread_R1.5";
        public bool disableEffect = false;
        public bool inWater = false;

        Transform footBone_L;
        Transform footBone_R;

        GameObject shadowGround;

        float effectDuration = 0.5f;

        public void Start()
        {
            var animation = GetComponentInChildren<Animation>();
            // The clips are shared assets that keep their events, so only the first Start adds them.
            if (!System.Array.Exists(animation.GetClip(PlayerAnimationType.walk).events, e => e.functionName == "OnWalkEffect"))
            {
                // Event times are in seconds into the clip; each clip gets one event for the right
                // foot and one for the left.
                animation.GetClip(PlayerAnimationType.walk).AddEvent(new AnimationEvent() { functionName = "OnWalkEffect", time = 0.1524f, stringParameter = footPos_R });
                animation.GetClip(PlayerAnimationType.walk).AddEvent(new AnimationEvent() { functionName = "OnWalkEffect", time = 0.7176f, stringParameter = footPos_L });
                animation.GetClip(PlayerAnimationType.run).AddEvent(new AnimationEvent() { functionName = "OnRunEffect", time = 0.048f, stringParameter = footPos_R });
                animation.GetClip(PlayerAnimationType.run).AddEvent(new AnimationEvent() { functionName = "OnRunEffect", time = 0.464f, stringParameter = footPos_L });
            }

            // The bones are looked up once here; the effect callbacks read their positions at the
            // moment each effect arrives.
            footBone_L = Helper.FindChildByName(transform, footPos_L);
            footBone_R = Helper.FindChildByName(transform, footPos_R);

            // Level-1 uses the S01 effects for 0.5 s, Level-3 to Level-6 get none, and every other
            // level uses S02 for 1 s. A name such as "Level-10" also starts with "Level-1" and
            // takes the first branch.
            if (RuntimeGlobalValue.CurrentLevelName.StartsWith("Level-1")) {
                footEffect_walk = "S01_FogSpread";
                footEffect_run = "S01_FogSpread_R1.5";
                effectDuration = 0.5f;
            } else if (RuntimeGlobalValue.CurrentLevelName.StartsWith("Level-3") 
                       || RuntimeGlobalValue.CurrentLevelName.StartsWith("Level-4") 
                       || RuntimeGlobalValue.CurrentLevelName.StartsWith("Level-5") 
                       || RuntimeGlobalValue.CurrentLevelName.StartsWith("Level-6")) {
                // Effects are turned off by emptying the names, not through disableEffect, so the
                // handlers still run and request an empty effect name.
                footEffect_walk = string.Empty;
                footEffect_run = string.Empty;
                effectDuration = 0;
            } else {
                footEffect_walk = "S02_FogSpread";
                footEffect_run = "S02_FogSpread_R1.5";
                effectDuration = 1f;
            }

            // Every Level-4 variant except Level-4-1 gets a shadow object parented to the
            // character at its local origin.
            if (RuntimeGlobalValue.CurrentLevelName.StartsWith("Level-4") && (RuntimeGlobalValue.CurrentLevelName != "Level-4-1"))
            {
                shadowGround = Instantiate(GameFlow.Instance.ShadowGround);
                shadowGround.transform.SetParent(this.transform);
                shadowGround.transform.localPosition = Vector3.zero;
            }

            LightTools.SwitchLightEffect(GetComponentInChildren<SkinnedMeshRenderer>().material);
        }

        private void LateUpdate()
        {
            if (shadowGround)
            {
                // The shadow is parented to the character, so its world rotation is set after
                // animation every frame to a fixed 45° yaw, whatever way the character faces.
                shadowGround.transform.eulerAngles = new Vector3(0, 45, 0);
            }
        }

        public void OnWalkEffect(string bone)
        {
            if (disableEffect)
            {
                return;
            }

            // The effect arrives through a callback that may pass null, and the foot position is
            // read only when it arrives.
            AssetPoolingBase<EffectAssetManager>.Instance.CreateEffect(footEffect_walk, transform.position, (o) => {
                if (o == null)
                {
                    return;
                }
                // Any bone name other than the left toe selects the right foot.
                var pos = bone == footPos_L ? footBone_L.position : footBone_R.position;
                // Walk effects sit 0.05 ahead of the foot, with height set to 0.
                pos += this.transform.forward * 0.05f;
                pos.y = 0;
                o.transform.localPosition = pos;
                NGUITools.AddMissingComponent<FootEffect>(o).StartEffect(effectDuration);
                // The pool receives the same duration as FootEffect, which spreads its 16 frames
                // over that span, so the object is handed back once the frames have played.
                AssetPoolingBase<EffectAssetManager>.Instance.DestroyEffect(o, effectDuration);
            });

            if (inWater)
            {
                AssetPoolingBase<AudioAssetManager>.Instance.Play(SoundType.GetEffect("caishui", SoundType.SoundGender.None), false, 1);
            }
        }

        public void OnRunEffect(string bone)
        {
            if (disableEffect)
            {
                return;
            }

            AssetPoolingBase<EffectAssetManager>.Instance.CreateEffect(footEffect_run, transform.position, (o) => {
                if (o == null)
                {
                    return;
                }
                var pos = bone == footPos_L ? footBone_L.position : footBone_R.position;
                // Run effects sit 0.1 behind the foot instead of ahead of it.
                pos -= this.transform.forward * 0.1f;
                pos.y = 0;
                o.transform.localPosition = pos;
                NGUITools.AddMissingComponent<FootEffect>(o).StartEffect(effectDuration);
                AssetPoolingBase<EffectAssetManager>.Instance.DestroyEffect(o, effectDuration);
            });

            if (inWater)
            {
                AssetPoolingBase<AudioAssetManager>.Instance.Play(SoundType.GetEffect("caishui", SoundType.SoundGender.None), false, 1);
            }
        }
    }
}
