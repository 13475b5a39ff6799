using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// Test page that lays level items out 100 units apart in a row.
/// </summary>
public class UI_TestPage : UIBase
{
    public GameObject levelItemObj;
    [SerializeField]
    private List<GameObject> levelDatas;

    protected override void Init()
    {
        base.Init();
        var parent = levelItemObj.transform.parent;
        // Kept before the detach, which turns the local position into the world one.
        var localPosition = levelItemObj.transform.localPosition;
        // The template is detached so it is not copied along with the new items.
        levelItemObj.transform.parent = null;

        // One item per entry of levelDatas, which the view fills.
        for (int i = 0;i<levelDatas.Count;i++)
        {
            var obj = Instantiate(levelItemObj);
            obj.name = "LevelItem";
            obj.transform.parent = parent;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = localPosition + Vector3.right * 100 * i;
        }
        Destroy(levelItemObj);
    }

    //事件回调入口，在方法中通过节点判断点击了哪个按钮，然后做相应处理
    public override void OnClickEventEntry(GameObject clickedObj)
    {
        switch (clickedObj.name)
        {
            case "CloseButton":
                Hide();
                break;
            case "LevelItem":
                Hide();
                break;
            default:
                break;
        }
    }
}
