// Stand-in of the camera blur plug-in (ImageEffect_BlurBox): no pixels are drawn, the effect keeps
// its settings and its on/off state (the component's `enabled`).
using UnityEngine;

/// <summary>
/// The box-blur image effect of a camera; enabled turns the blur on and off.
/// </summary>
[RequireComponent(typeof(Camera))]
public class ImageEffect_BlurBox : MonoBehaviour
{
    /// <summary>
    /// Strength of the blur.
    /// </summary>
    public float BlurSize = 0.5f;
}
