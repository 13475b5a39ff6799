/*
 * Backdrop placed under a view by UIBase.Show. It passes its clicks to the parent, where the
 * view's OnClickEventEntry handles them.
 */
using UnityEngine;

public class UI_BlackBottom : MonoBehaviour {

    public UISprite backSprite;

    public void OnClickEventEntry(GameObject clickedObj)
    {
        //向父对象发送消息，注意发送此消息时父对象的脚本上必须覆写方法 public void OnClickEventEntry(GameObject clickedObj)
        if (transform.parent)
        {
            // SendMessage calls the method on every component of the parent that has it, and by
            // default logs an error when none does.
            transform.parent.SendMessage("OnClickEventEntry", clickedObj);
        }
    }
}
