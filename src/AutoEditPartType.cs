/// <summary>
/// 自动编辑部位：眼角、苹果肌、法令纹、下颌线
/// </summary>
public enum AutoEditPartType
{
    EyeCorner,
    AppleMuscle,
    DecreePattern,
    MandibularLine,
}
