/*
 * Switches off highlighting on its own GameObject whenever the step flow moves on. Awake
 * subscribes to three global step events, each handler calls HighLightOff, and every subscription
 * is tied to the object's destruction.
 */
using HighlightPlus;
using QFramework;
using UnityEngine;

/// <summary>
/// 步骤切换时关闭高亮（由 HighLight / HighLightFlash 动作挂到被高亮的物体上）
/// </summary>
public class HighLightOnStepChanged : MonoBehaviour
{
    private void Awake()
    {
        // Unregistering is tied to destruction, not to disabling, so these handlers keep running
        // while the object or component is inactive.
        TypeEventSystem.Global.Register<OperationController.StepStatusOnChange>(OnStepChanged).UnRegisterWhenGameObjectDestroyed(gameObject);
        TypeEventSystem.Global.Register<OperationController.OnNextStep>(OnNextStep).UnRegisterWhenGameObjectDestroyed(gameObject);
        TypeEventSystem.Global.Register<OperationController.StepExecute>(OnStepExecute).UnRegisterWhenGameObjectDestroyed(gameObject);
    }

    private void OnStepChanged(OperationController.StepStatusOnChange change)
    {
        HighLightOff();
    }

    private void OnNextStep(OperationController.OnNextStep step)
    {
        HighLightOff();
    }

    private void OnStepExecute(OperationController.StepExecute execute)
    {
        HighLightOff();
    }

    /// <summary>
    /// 关闭高亮，停止闪烁
    /// </summary>
    private void HighLightOff()
    {
        // Both components are optional; each one is switched off only if present, so objects with
        // flashing only, highlighting only, or both are handled.
        var flash = GetComponent<HighLightFlashItem>();
        if (flash != null)
        {
            flash.Stop();
        }
        var highlight = GetComponent<HighlightEffect>();
        if (highlight != null)
        {
            highlight.highlighted = false;
        }
    }
}
