// 對話框特殊效果
public enum DialogueFX
{
    None = 0,
    /// <summary>
    /// Respawn adds its looping shake only for this value.
    /// </summary>
    Vibrate = 1,
}

// 故事世界
public enum StageWorld
{
    Story1 = 0,
    Story2 = 1,
    D_Squad = 2,
}
