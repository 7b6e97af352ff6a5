/// <summary>
/// The run's phase as GameManager tracks it.
/// </summary>
public enum GameState
{
    INITIAL_STATE,
    IN_GAME,
    GAME_OVER,
    LEVEL_SUCCESS
}
