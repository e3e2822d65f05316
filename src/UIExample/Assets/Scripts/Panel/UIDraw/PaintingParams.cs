/// <summary>
/// 画笔参数
/// 画笔尺寸用"屏幕宽度能放下多少个笔刷"表示：数值越小笔刷越大
/// 实际尺寸 = MaxValue + (1 - 滑动条比例) * Factor，滑动条拉满时为 MaxValue（最大的笔刷）
/// </summary>
public static class PaintingParams
{
    /// <summary>
    /// 画笔最大时的尺寸值（约 1920/40 = 48 像素）
    /// </summary>
    public const float BrushSizeMaxValue = 40f;

    /// <summary>
    /// 画笔尺寸的变化范围（最小约 1920/500 ≈ 4 像素）
    /// </summary>
    public const float BrushSizeFactor = 460f;

    /// <summary>
    /// 橡皮擦最大时的尺寸值（约 1920/10 = 192 像素）
    /// </summary>
    public const float EraserSizeMaxValue = 10f;

    /// <summary>
    /// 橡皮擦尺寸的变化范围（最小约 1920/100 ≈ 19 像素）
    /// </summary>
    public const float EraserSizeFactor = 90f;
}
