/*
 * A hint star. Begin lifts its light point to a height read from the data and places a mirror
 * point either below it or at a given offset. Flash blinks the mirror's tint when
 * SlatesSwitch_Control calls it.
 */
namespace renbezo.levelmaker
{
    using System.Globalization;
    using System.Linq;
    using UnityEngine;
    using DG.Tweening;
    using cytazo.indiegame;

    public class Star_Control : SIIControlBase
    {
        /// <summary>
        /// Parsed from simpleData; stays 0 if the text is not an integer.
        /// </summary>
        public int id;
        MeshRenderer pointMesh;
        Tweener curTween;
        Color originColor;

        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);
            int.TryParse(ownerSII.InnerData.simpleData, out id);
            float head = 0;
            // A missing or invalid height leaves head at 0.
            float.TryParse(ownerSII.InnerData.simpleData2, NumberStyles.Float, CultureInfo.InvariantCulture, out head);
            Transform point = Helper.FindChildByName(transform, "Network_Point");
            point.localPosition = new Vector3(0, head, 0);
            pointMesh = Helper.FindChildByName(transform, "Network_Point_Mirror").GetComponent<MeshRenderer>();
            if (!string.IsNullOrEmpty(ownerSII.InnerData.simpleData3))
            {
                // Expects at least three comma-separated numbers in invariant format; float.Parse
                // throws otherwise.
                var pos = ownerSII.InnerData.simpleData3.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToList();

                pointMesh.transform.localPosition = new Vector3(pos[0], pos[1], pos[2]);
            }
            else
            {
                // Without an offset, the mirror sits as far below as the point is above; for
                // example, head 1.5 gives a mirror y of -1.5.
                pointMesh.transform.localPosition = new Vector3(0, -head, 0);
            }
            // Kept so End can restore the tint after a flash is killed partway.
            originColor = pointMesh.material.GetColor("_TintColor");
        }

        public override void End()
        {
            base.End();
            if (curTween != null) curTween.Kill();

            pointMesh.material.SetColor("_TintColor", originColor);
        }

        public void Flash()
        {
            // Fades to 0 and back over one second in total. A new Flash first completes the
            // previous tween, which puts the colour back.
            if (curTween != null) curTween.Kill(true);
            curTween = pointMesh.material.DOFade(0, "_TintColor", 0.5f).SetLoops(2, LoopType.Yoyo);
        }
    }
}
