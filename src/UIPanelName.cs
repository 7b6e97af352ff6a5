/// <summary>
/// The screens UIController switches between; the value is the panel's index there.
/// </summary>
public enum UIPanelName
{
    TITLE_SCREEN,
    GAMEPLAY,
    GAME_OVER,
    LEVEL_SUCCESS,
    FINAL,
    SHOP
}
