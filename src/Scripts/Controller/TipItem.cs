using UnityEngine;

/// <summary>
/// 设备提示：保存设备的提示文字，鼠标移入设备时由 UIDeviceTip 显示
/// </summary>
public class TipItem : MonoBehaviour
{
    public string label;

    public void Set(string label)
    {
        this.label = label;
    }
}
