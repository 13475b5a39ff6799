// Stand-in of the camera blur plug-in (namespace UnityCameraBlur): the `screen` line that reports
// an active blur, as the renderer stand-in has no pixels to blur.
using System.Text;
using UnityEngine;

namespace UnityCameraBlur
{
    /// <summary>
    /// Adds "blur: on" to what the `screen` command prints while any enabled blur is active.
    /// </summary>
    internal static class BlurScreenReport
    {
        [RuntimeInitializeOnLoadMethod]
        static void Register()
        {
            Engine.RegisterScreenReporter(Report);
        }

        static void Report(StringBuilder sb)
        {
            foreach (var blur in Object.FindObjectsOfType<ImageEffect_BlurBox>())
            {
                if (blur.isActiveAndEnabled)
                {
                    sb.AppendLine("blur: on");
                    return;
                }
            }
        }
    }
}
