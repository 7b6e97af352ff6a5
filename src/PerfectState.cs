/// <summary>
/// How well the finish gauge was tapped, from worst to best.
/// </summary>
public enum PerfectState
{
    Bad,
    Good,
    Perfect
}
