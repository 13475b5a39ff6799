using UnityEngine;


[ExecuteInEditMode]
public class GirlUIPosUpdate : MonoBehaviour
{
    private void Update()
    {
        // Landscape screens only. Example: 1280x720 gives 0 extra width; 960x720 gives 320.
        float extendedWidth = (float)Screen.width / Screen.height > 1 ? (Screen.height * 16 / 9 - Screen.width) : 0;
        var pos = transform.localPosition;
        // The x offset grows 61 units per 465 units of extra width; 320 extra width adds about 42.
        pos.x = -277.5f + extendedWidth * 61f / 465f;
        transform.localPosition = pos;

    }
}
