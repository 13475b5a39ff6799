/*
 * A floor plate in the SlatesSwitch puzzle. Stepping on it sinks the block and fades its light;
 * when the block reaches the bottom, both rise back and the plate reports its id to the owning
 * SlatesSwitch_Control. Switch plays a longer dip of the same depth as a demo.
 */
namespace renbezo.levelmaker
{
    using UnityEngine;
    using DG.Tweening;
    using cytazo.indiegame;

    public class StarSlates_Control : SIIControlBase, ISwitchControl
    {
        public string Id
        {
            get
            {
                return id;
            }
        }
        MeshRenderer mesh_block;
        MeshRenderer mesh_light;
        Color defLightColor = Color.white;
        Vector3 defaultPos = Vector3.zero;
        /// <summary>
        /// Taken from simpleData in Begin; the puzzle's switchIds are matched against it.
        /// </summary>
        string id = string.Empty;

        public Transform Transform
        {
            get
            {
                return transform;
            }
        }

        /// <summary>
        /// Set by SlatesSwitch_Control.InitSlates, and RecordStepId is called on it after each
        /// press.
        /// </summary>
        public SlatesSwitch_Control slatesSwitch_Control;
        /// <summary>
        /// Blocks further presses until TriggerOut, so standing on the plate counts once.
        /// </summary>
        bool triggered = false;

        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);
            id = item.InnerData.simpleData;
            mesh_block = Helper.FindChildByName(transform, "FloorSwitch").GetComponent<MeshRenderer>();
            mesh_light = Helper.FindChildByName(transform, "FloorSwitchLight").GetComponent<MeshRenderer>();

            // The rest colour and position are kept so End can put the plate back.
            defLightColor = mesh_light.material.GetColor("_TintColor");
            defaultPos = mesh_block.transform.position;
        }

        public override void End()
        {
            base.End();
            mesh_block.transform.position = defaultPos;
            mesh_light.material.SetColor("_TintColor", defLightColor);
        }

        public void Switch()
        {
            // Sinks 0.15 and rises again over slatesBaseTime * 4 in total. It ignores the time
            // scale because it plays while the game is paused.
            mesh_block.transform.DOMoveY(defaultPos.y - 0.15f, Singleton<GameSetting>.Instance.slatesBaseTime * 2)
                .SetEase(Ease.Linear)
                .SetUpdate(true)
                .SetLoops(2, LoopType.Yoyo);
        }

        public override void TriggerIn(UnitBehaviour ub)
        {
            base.TriggerIn(ub);
            if (triggered) return;

            AssetPoolingBase<AudioAssetManager>.Instance.Play(SoundType.GetEffect("caishiban", SoundType.SoundGender.None));
            // The press goes down in a quarter of slatesBaseTime, while the light fades to 0 over
            // the same time; the rise and the report follow.
            mesh_block.transform.DOMoveY(defaultPos.y - 0.15f, Singleton<GameSetting>.Instance.slatesBaseTime * 0.25f)
                .SetEase(Ease.Linear)
                .SetUpdate(true)
                .OnComplete(delegate
                {
                    mesh_block.transform.DOMoveY(defaultPos.y, Singleton<GameSetting>.Instance.slatesBaseTime)
                    .SetEase(Ease.Linear)
                    .SetUpdate(true);

                    mesh_light.material.DOFade(defLightColor.a, "_TintColor", Singleton<GameSetting>.Instance.slatesBaseTime);

                    // The id is reported when the block reaches the bottom, before it has risen.
                    slatesSwitch_Control.RecordStepId(id);
                });

            mesh_light.material.DOFade(0, "_TintColor", Singleton<GameSetting>.Instance.slatesBaseTime * 0.25f);
            triggered = true;
        }

        public override void TriggerOut(UnitBehaviour ub)
        {
            base.TriggerOut(ub);
            triggered = false;
        }
    }
}
