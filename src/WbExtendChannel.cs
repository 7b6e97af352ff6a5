namespace Wb.Extend
{
    /// <summary>
    /// The store channel the build was published to; normal is any channel not listed.
    /// </summary>
    public enum Channel
    {
        oppo,
        vivo,
        huawei,
        common,
        sucai,
        opposd,
        normal
    }
}
