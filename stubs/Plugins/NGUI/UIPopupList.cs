// Stand-in of NGUI: UIPopupList, a drop-down list (the game only holds a reference to one).
using UnityEngine;

/// <summary>
/// A drop-down list; the game keeps a reference to it and calls nothing on it.
/// </summary>
public class UIPopupList : MonoBehaviour
{
}
