/// <summary>
/// 语言信息
/// </summary>
public class Language
{
    public string langName;
    public string langCode;
    public string md5Hash;
    /// <summary>
    /// Defaults to null until something assigns it.
    /// </summary>
    public Summary summary;
}

/// <summary>
/// 翻译进度统计
/// </summary>
public class Summary
{
    public int countTotal;
    public int countTranslated;
    /// <summary>
    /// Nothing here keeps this ratio in step with the two counts.
    /// </summary>
    public float ratioTranslated;
}
