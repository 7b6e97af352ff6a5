/// <summary>
/// Where an interstitial or rewarded ad stands in its load and show cycle.
/// </summary>
public enum AdState
{
    NOT_READY,
    LOADED,
    STARTED,
    REOPENNED,
    CLICKED,
    COMPLETE,
    REWARD_GRANTED,
    FAILED_TO_LOAD
}
