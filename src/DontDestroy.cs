using UnityEngine;

/// <summary>
/// 放置组件改变时，当前组件不会销毁
/// </summary>
public class DontDestroy : MonoBehaviour {

	/// <summary>
	/// Passing the component keeps its whole GameObject across scene loads. This only applies to a
	/// root object.
	/// </summary>
	void Awake () {
        //保证物体当组件被替换时不会被立即销毁
        GameObject.DontDestroyOnLoad(this);
   }

}
