/*
 * Base for walls with a border: Begin attaches a WallBorderCtr or reuses one already present,
 * initialises it from the item's data and moves the object to the wall layer.
 */
namespace renbezo.levelmaker
{
    using UnityEngine;
    using DG.Tweening;
    using cytazo.indiegame;

    /// <summary>
    /// 墙的基类 主要是带边框的墙相关的内容
    /// </summary>
    public class WallBase_Control : SIIControlBase
    {
        public WallBorderCtr borderControl;

        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);

            borderControl = NGUITools.AddMissingComponent<WallBorderCtr>(gameObject);
            borderControl.Init(item.InnerData);
            gameObject.layer = LayerDefine.Wall;
        }
    }
}
