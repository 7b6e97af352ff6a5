using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

public class SessionTests : EngineTest
{
    [Fact]
    public void StartSessionGoesInGameAndShowsGameplay()
    {
        GameManager game = null;
        GameObject title = null, gameplay = null;
        Scene(() =>
        {
            game = Add<GameManager>("GameManager");
            GameObject level = Obj("Level 1");
            level.AddComponent<Level>();
            Add<LevelManager>("LevelManager", l =>
            {
                l.levelHolder = new System.Collections.Generic.List<GameObject> { level };
                l._bonusLevel = Obj("Bonus");
            });
            title = Obj("Title");
            gameplay = Obj("Gameplay", active: false);
            Add<UIController>("UI", ui =>
            {
                ui.panels[(int)UIPanelName.TITLE_SCREEN] = title;
                ui.panels[(int)UIPanelName.GAMEPLAY] = gameplay;
            });
        });

        game.StartSession();

        Assert.Equal(GameState.IN_GAME, game.CurrentGameState);
        Assert.True(gameplay.activeSelf);
        Assert.False(title.activeSelf);
        Assert.Contains("Progression:Start:01", GameAnalytics.Events);
    }
}
