/*
 * Builds the local player from a shared 'BaseNode' prefab with the named model from 'Player/'
 * added as a child, and keeps it for typed lookup.
 */
using System;
using UnityEngine;

/// <summary>
/// 角色(模型)资源管理
/// </summary>
public class PlayerAssetManager : AssetPoolingBase<PlayerAssetManager>
{
    public GameObject LocalPlayerObj { get; private set; }
    private UnitBehaviour localPlayer;

    protected override string AssetPath { get { return "Player/"; } }

    public K GetLocalPlayer<K>() where K : UnitBehaviour
    {
        // Caches the first component found. Later calls cast that cached component, so a K
        // unrelated to the first one fails the cast.
        if (null == localPlayer)
        {
            localPlayer = LocalPlayerObj.GetComponent<K>();
        }
        return (K)localPlayer;
    }
    public GameObject CreateLocalPlayer(string name, params Type[] appends)
    {
        GameObject player = CreatePlayer(name, LayerDefine_C.LocalPlayer);
        // DontDestroy keeps the player across scene loads. AnimationController is added before the
        // extra types, which follow in the given order.
        player.AddComponent<DontDestroy>();
        LocalPlayerObj = player;
        LocalPlayerObj.transform.position = Vector3.zero;
        player.AddComponent<AnimationController>();
        foreach (var item in appends)
        {
            player.AddComponent(item);
        }
        return player;
    }
    private GameObject CreatePlayer(string name, int layer)
    {
        //先将脚本与节点挂载
        var baseGo = AssetLoader.Instance.LoadAsset<GameObject>("BaseNode", string.Empty);
        var unit = GameObject.Instantiate(baseGo);
        var go = AssetLoader.Instance.LoadAsset<GameObject>(name, AssetPath);
        NGUITools.AddChild(unit, go);
        NGUITools.SetLayer(unit, layer);
        unit.name = name;
        return unit;
    }
}
