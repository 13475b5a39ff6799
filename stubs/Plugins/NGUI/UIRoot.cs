// Stand-in of NGUI: UIRoot (the top of the UI) and UICamera (the UI's input).
using UnityEngine;

/// <summary>
/// The top of a UI hierarchy: its children are the windows that `screen` lists and `click`
/// searches first.
/// </summary>
public class UIRoot : MonoBehaviour
{
}

/// <summary>
/// The UI input of a camera. When every UICamera has both useTouch and useMouse off, taps (the
/// `click` and `type` commands) are ignored.
/// </summary>
[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public bool useTouch = true;
    public bool useMouse = true;
}
