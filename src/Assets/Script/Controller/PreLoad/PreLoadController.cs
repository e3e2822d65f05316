/*
 * Owns a single resource loader for the app's lifetime and recycles it when the singleton is
 * destroyed.
 */
using UnityEngine;
using QFramework;
using XMLTool;
public class PreLoadController : MonoSingleton<PreLoadController>
{
    public PreLoadController() { }

    public ResLoader resLoader { get; } = ResLoader.Allocate();

    protected override void OnDestroy()
    {
        base.OnDestroy();
        resLoader.Recycle2Cache();
    }
}
