/*
 * Draws black line segments, re-chosen at random every few frames, between anchor points scattered
 * on scene objects near the local player. Start creates a particle-blended material, then builds
 * anchors one frame later and again two seconds after that. Each build empties the anchor list and
 * puts five child GameObjects at random spots inside the collider bounds of every tracked item and
 * of the local player. Every drawLineInterval frames, Update picks random pairs among anchors
 * within 20 units of the player into points, and OnPostRender draws those pairs as GL lines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using renbezo.levelmaker;

public class DrawLineEffect : MonoBehaviour
{
    Material lineMaterial;
    /// <summary>
    /// Flat list of segment ends. Update adds both ends of a pair together, so entries 0-1, 2-3 and
    /// so on each form one GL.LINES segment.
    /// </summary>
    List<Vector3> points = new List<Vector3>();
    /// <summary>
    /// Frames counted since the last repick; Update sets it back to zero when a repick runs.
    /// </summary>
    int count;
    /// <summary>
    /// Positions in surfaceList of anchors within 20 units of the player, rebuilt at each repick.
    /// </summary>
    List<int> usedIndexes = new List<int>();
    List<Transform> surfaceList = new List<Transform>();

    IEnumerator Start()
    {
        //线条材质
        lineMaterial = new Material(Shader.Find("Particles/Alpha Blended"))
        {
            hideFlags = HideFlags.HideAndDontSave
        };
        lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        yield return null;
        CreateSurface();
        yield return new WaitForSeconds(2);
        CreateSurface();
    }

    void CreateSurface()
    {
        // Clearing makes the second pass replace the list rather than add to the first pass's
        // anchors.
        surfaceList.Clear();
        var items = MBSingleton<ScenceInteractObjectManager>.Instance
                .GetItemsByType(
                InteractItemType.Body,
                InteractItemType.Body2,
                InteractItemType.Enemy,
                InteractItemType.Enemy_Aoe,
                InteractItemType.Enemy_Invisible,
                InteractItemType.BodySwitch,
                InteractItemType.ColorBoxSwitch,
                InteractItemType.WallSwitch,
                InteractItemType.SlatesSwitch,
                InteractItemType.Eye,
                InteractItemType.EyeClosed,
                InteractItemType.ColorBox,
                InteractItemType.MusicBody_Gu,
                InteractItemType.MusicBody_SanJiaoTie,
                InteractItemType.MusicBody_ShuiQin,
                InteractItemType.MusicBody_YuanHao);
        // The local player gets anchors too, but only if it already exists when this pass runs.
        if (AssetPoolingBase<PlayerAssetManager>.Instance.LocalPlayerObj != null)
        {
            CreateSurface(AssetPoolingBase<PlayerAssetManager>.Instance.LocalPlayerObj.transform);
        }
        foreach (var item in items)
        {
            CreateSurface(item.transform);
        }
    }

    void CreateSurface(Transform trans)
    {
        // This local count hides the frame-counter field; each object gets five anchors.
        int count = 5;
        Collider col = trans.GetComponentInChildren<Collider>();
        // An object with no collider on itself or its children gets no anchors.
        if (col == null)
        {
            return;
        }
        Bounds b = col.bounds;
        // The box keeps the collider's center and height but takes drawLineRadius as its x and z
        // half-width. With radius 1 and a collider centered at the origin with y extent 2, anchors
        // fall in x and z from -1 to 1 and y from -2 to 2.
        b.extents = new Vector3(Singleton<GameSetting>.Instance.drawLineRadius, b.extents.y, Singleton<GameSetting>.Instance.drawLineRadius);
        for (int i = 0; i < count; i++)
        {
            var surface = new GameObject("surface" + i).transform;
            surface.position = new Vector3
                (Random.Range(b.min.x, b.max.x), Random.Range(b.min.y, b.max.y), Random.Range(b.min.z, b.max.z));
            // Passing true keeps the random world position, and from then on the anchor moves with
            // the object it is parented to.
            surface.transform.SetParent(trans, true);
            surfaceList.Add(surface);
        }
    }

    void Update()
    {
        if (AssetPoolingBase<PlayerAssetManager>.Instance.LocalPlayerObj == null)
        {
            return;
        }
        // The counter is incremented before the test. With an interval of 3 it reads 1 and 2
        // (return), then 3 (repick and reset), so a repick happens every third frame; an interval
        // of 1 or less repicks every frame.
        if(++count < Singleton<GameSetting>.Instance.drawLineInterval)
        {
            return;
        }
        count = 0;

        // This reseeds Unity's shared Random from the clock's ticks, truncated to int, which also
        // affects every other user of UnityEngine.Random.
        Random.InitState((int)System.DateTime.Now.Ticks);
        usedIndexes.Clear();
        var playerPos = AssetPoolingBase<PlayerAssetManager>.Instance.LocalPlayerObj.transform.position;
        for (int i = 0; i < surfaceList.Count; i++)
        {
            if (Vector3.Distance(surfaceList[i].position, playerPos) < 20)
            {
                usedIndexes.Add(i);
            }
        }
        points.Clear();
        // There is one attempt per nearby anchor, and both picks allow repeats. Pairs of the same
        // anchor, or of anchors 2 units apart or less, are dropped, so fewer segments than
        // attempts are usual, and none are made when no anchor is near.
        for (int i = 0; i < usedIndexes.Count; i++)
        {
            int index0 = usedIndexes[Random.Range(0, usedIndexes.Count)];
            int index1 = usedIndexes[Random.Range(0, usedIndexes.Count)];
            if (Vector3.Distance(surfaceList[index0].position, surfaceList[index1].position) > 2)
            {
                points.Add(surfaceList[index0].position);
                points.Add(surfaceList[index1].position);
            }
        }
    }

    Vector3 GetRandomPoint(Transform trans)
    {
        var pos = trans.position;
        pos.x = Random.Range(pos.x - 0.1f, pos.x + 0.1f);
        pos.y = Random.Range(pos.y, pos.y + 0.1f);
        pos.z = Random.Range(pos.z - 0.1f, pos.z + 0.1f);
        return pos;
    }


    /// <summary>
    /// Unity calls this only on a component attached to a camera, after that camera renders.
    /// Nothing is drawn until Start has made the material.
    /// </summary>
    void OnPostRender()
    {
        if (lineMaterial == null) return;

        lineMaterial.SetPass(0);

        // No matrix is loaded between Push and Pop, so the world-space points are drawn with the
        // camera's current matrices.
        GL.PushMatrix();


        GL.Begin(GL.LINES);

        GL.Color(Color.black);
        for (int i = 0; i < points.Count; i++)
        {
            GL.Vertex(points[i]);
        }
        GL.End();

        GL.PopMatrix();
    }
}
