/*
 * Sends its finishedEvent string once, in Start on the first frame the component is active.
 */
using QFramework;
using UnityEngine;

/// <summary>
/// 自定义行为（Script，Resources/CustomAction 下的预制体）上的组件：开始时发出 finishedEvent，ScriptAction 收到后结束
/// </summary>
public class CustomActionFinished : MonoBehaviour
{
    public string finishedEvent;

    private void Start()
    {
        StringEventSystem.Global.Send(finishedEvent);
    }
}
