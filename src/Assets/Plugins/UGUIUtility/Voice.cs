// 兔兔語音在場景音效中的索引
public enum Voice
{
    /// <summary>
    /// The values are fixed indices, so member order does not matter.
    /// </summary>
    Touch_P = 6,
    Other_P = 7,
}
