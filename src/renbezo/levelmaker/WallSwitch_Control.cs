/*
 * Narrows the base switch to wall items, so pressing it tours and switches each Wall or
 * NoBorderWall whose id is listed.
 */
namespace renbezo.levelmaker
{
    using UnityEngine;
    using DG.Tweening;
    using cytazo.indiegame;

    /// <summary>
    /// 墙上的开关,也可以控制多个几何体
    /// </summary>
    public class WallSwitch_Control : SwitchBase_Control
    {
        protected override InteractItemType[] Filter
        {
            get
            {
                return new InteractItemType[] { InteractItemType.Wall, InteractItemType.NoBorderWall };
            }
        }
    }
}
