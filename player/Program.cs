using System;
using UnityEngine;
using cytazo.indiegame;

/// <summary>
/// The host's part: the objects of the boot scene, then the frame loop fed by the input commands
/// on standard input.
/// </summary>
public static class Program
{
    /// <summary>
    /// The boot scene: the UI root for the windows, then GameFlow with its _MainLight.
    /// </summary>
    public static void CreateBootScene()
    {
        Engine.Init();
        var uiRoot = new GameObject("UIRootAnchor", typeof(UIRoot));
        uiRoot.layer = LayerDefine_C.UI;
        var uiCamera = new GameObject("UICamera", typeof(Camera), typeof(UICamera));
        uiCamera.layer = LayerDefine_C.UI;
        uiCamera.transform.SetParent(uiRoot.transform, false);

        // Built inactive so the scene's field values are set before GameFlow's Awake.
        var flow = new GameObject("GameFlow");
        flow.SetActive(false);
        var light = new GameObject("_MainLight", typeof(Light));
        light.transform.SetParent(flow.transform, false);
        flow.AddComponent<GameFlow>().ShadowGround = Resources.Load<GameObject>("ShadowGround");
        flow.SetActive(true);
    }

    public static void Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        CreateBootScene();
        Engine.RunCommands(Console.In);
    }
}
