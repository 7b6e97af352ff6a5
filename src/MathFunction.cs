/// <summary>
/// Small formatting helpers.
/// </summary>
public static class MathFunction
{
    /// <summary>
    /// Whole seconds as "mm:ss", e.g. 75.4 gives "01:15".
    /// </summary>
    public static string NiceTimeFormat(float seconds)
    {
        int total = (int)seconds;
        return string.Format("{0:00}:{1:00}", total / 60, total % 60);
    }
}
