namespace renbezo.levelmaker
{
    using UnityEngine;
    using DG.Tweening;
    using cytazo.indiegame;

    /// <summary>
    /// SiiData中的第二个SimpleData 程序读取该数据并设置点光源的高度
    /// </summary>
    public class Star2_Control : Star_Control
    {

    }
}
