/// <summary>
/// 3D点选题结束：销毁场景中所有点选物体
/// </summary>
public struct OnPoint3DQuestionDestroy
{
}
