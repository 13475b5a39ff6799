/*
 * Animates a wall's border through the _Line float on the material of its child
 * SkinnedMeshRenderer, and swaps the wall's control component to match. Init can reposition four
 * named children from JSON, then stores the id and sets the border fully on for Wall or fully off
 * for NoBorderWall. Switch reads the current value and runs the OnBlendShape coroutine toward the
 * opposite end. Only when that animation finishes does it replace the WallBase_Control with a
 * Wall_Control or a NoBorderWall_Control. Values use a 0 to 100 scale and are divided by 100 for
 * the shader.
 */
using System.Collections;
using UnityEngine;
using renbezo.levelmaker;

namespace cytazo.indiegame
{
    public class WallBorderCtr : MonoBehaviour, ISwitchControl
    {
        private SkinnedMeshRenderer mesh;

        /// <summary>
        /// Order matters: entry i is placed at positions[i] from the JSON in Init.
        /// </summary>
        private string[] wallNames = new string[] { "GG_LeftDown", "GG_RightDown", "GG_UpLeft", "GG_UpRight" };
        float duration = 2f;
        string id = string.Empty;
        public string Id { get { return id; } }
        public Transform Transform { get { return transform; } }
        private void Awake()
        {
            mesh = GetComponentInChildren<SkinnedMeshRenderer>();
        }

        public void Init(InteractItem data)
        {
            if (!string.IsNullOrEmpty(data.simpleData3))
            {
                // The array is sized to wallNames.Length before FromJsonOverwrite fills it from
                // the JSON string.
                SimpleData sd = new SimpleData() { positions = new Vector3[wallNames.Length] };
                JsonUtility.FromJsonOverwrite(data.simpleData3, sd);
                for (int i = 0; i < wallNames.Length; i++)
                {
                    Transform t = Helper.FindChildByName(transform, wallNames[i]);
                    if (t == null)
                    {
                        // A missing child returns from Init at once, so id and the border value
                        // are not set on this call.
                        return;
                    }
                    t.position = sd.positions[i];
                }
            }

            id = data.simpleData;
            if (data.type == InteractItemType.Wall)//带碰撞
            {
                SetLineValue(100);
            }
            else if (data.type == InteractItemType.NoBorderWall)//不带碰撞
            {
                SetLineValue(0);
            }
        }

        public void ShowBorder(System.Action callBack)
        {
            StartCoroutine(OnBlendShape(0, 100, callBack));
        }

        public void HideBorder(System.Action callBack)
        {
            StartCoroutine(OnBlendShape(100, 0, callBack));
        }

        public void Switch()
        {
            float v = GetLineValue();
            // Exact comparison works because a hide animation ends on exactly 0; any other value,
            // including a partly blended one, counts as shown and starts a hide.
            if (v == 0)//显示边框
            {
                ShowBorder(() =>
                {
                    // Destroy is deferred to the end of the frame, so the old control still exists
                    // while the new one is added and started with the same item, whose type is
                    // updated first.
                    WallBase_Control wbc = GetComponent<WallBase_Control>();
                    Destroy(wbc);
                    ScenceInteractItem sii = GetComponent<ScenceInteractItem>();
                    sii.InnerData.type = InteractItemType.Wall;
                    gameObject.AddComponent<Wall_Control>().Begin(sii);
                }
                );
            }
            else//不显示边框
            {
                HideBorder(() =>
                {
                    WallBase_Control wbc = GetComponent<WallBase_Control>();
                    Destroy(wbc);
                    ScenceInteractItem sii = GetComponent<ScenceInteractItem>();
                    sii.InnerData.type = InteractItemType.NoBorderWall;
                    gameObject.AddComponent<NoBorderWall_Control>().Begin(sii);
                }
               );
            }
        }

        IEnumerator OnBlendShape(float fromV, float toV, System.Action callBack)
        {
            float t = 0;
            float value = fromV;
            // If fromV equals toV the loop is skipped and the callback runs immediately.
            while (value != toV)
            {
                // Unscaled time makes the blend take duration (2) real seconds even when timeScale
                // is changed, about 120 frames at 60 fps; Mathf.Lerp clamps t at 1, so value lands
                // exactly on toV and the loop ends.
                t += Time.unscaledDeltaTime / duration;
                value = Mathf.Lerp(fromV, toV, t);
                SetLineValue(value);
                yield return null;
            }
            if (callBack != null)
            {
                callBack();
            }
        }
        void SetLineValue(float v)
        {
            // Reading .material gives this renderer its own material instance, so the change
            // affects only this wall.
            mesh.material.SetFloat("_Line", v / 100f);
        }
        /// <summary>
        /// 返回范围0到100
        /// </summary>
        /// <returns></returns>
        private float GetLineValue()
        {
            return mesh.material.GetFloat("_Line") * 100;
        }
    }
}
