using UnityEngine;
using QFramework;
using XMLTool;
public class PreLoadController : MonoSingleton<PreLoadController>
{
    public PreLoadController() { }

    public ResLoader resLoader { get { return ResLoader.Allocate(); } }
}
