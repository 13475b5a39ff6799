/*
 * Static state shared across the game: references to the follow camera, blur effect, main light,
 * NGUI camera and character node, plus an input switch and the saved graphics quality.
 * DisableInputEvent switches mouse and touch on the NGUI camera and the XTTouch component together
 * and records the choice. Writing QALevel saves it, applies matching QualitySettings and sends id
 * -3 on UIManager.Event.
 */
using UnityEngine;

public class RuntimeGlobalValue_C
{
    public static FollowCameraBase FollowCamera;
    public static GameObject FollowCameraObj;
    public static ImageEffect_BlurBox BlurBox;
    public static Light GlbDirLit;
    public static UICamera MainUICamera = null;
    public static GameObject CharacterBaseNodeObj = null;
    public static bool isInputDisable = false;
    public static void DisableInputEvent(bool b)
    {
        if (MainUICamera)
        {
            MainUICamera.useTouch = !b;
            MainUICamera.useMouse = !b;
        }
        if (XTTouch.Instance !=null)
        {
            XTTouch.Instance.enabled = !b;
        }
        isInputDisable = b;
    }
    #region 质量相关设置

    public enum QualityLevel
    {
        Low,
        Normal,
        High
    }

    public static QualityLevel QALevel
    {
        get
        {
            // Reads the saved int with 0 (Low) as the default; reading applies no settings, only
            // the setter does.
            return (QualityLevel)SaveDataHelper.GetInt(SaveDataKeys_C.QualityLevel, 0);
        }
        set
        {
            SaveDataHelper.SetInt(SaveDataKeys_C.QualityLevel, (int)value);

            if (value == QualityLevel.Low)
            {
                QualitySettings.pixelLightCount = 0;
                // A masterTextureLimit of 2 draws textures at a quarter of their resolution, 1 at
                // half and 0 at full.
                QualitySettings.masterTextureLimit = 2;
                QualitySettings.blendWeights = BlendWeights.OneBone;
            }
            else if (value == QualityLevel.Normal)
            {
                QualitySettings.pixelLightCount = 1;
                QualitySettings.masterTextureLimit = 1;
                QualitySettings.blendWeights = BlendWeights.TwoBones;
            }
            else if (value == QualityLevel.High)
            {
                QualitySettings.pixelLightCount = 3;
                QualitySettings.masterTextureLimit = 0;
                QualitySettings.blendWeights = BlendWeights.FourBones;
            }

            UIManager.Event.Notify(-3, value);
        }
    }
    #endregion
}
