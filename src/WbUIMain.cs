/*
 * Main menu: on enable it resets its sub-panels, shows the bonus button only if that ad is ready,
 * shows the push item and banner, starts music and clears buffs. Touching the screen either starts
 * the game directly or opens the buff panel first.
 */
using UnityEngine;

public class WbUIMain : MonoBehaviour
{
    public GameObject settingPanel;
    public GameObject buffPanel;
    public GameObject titlePanel;
    public GameObject bonusBtn;
    private void OnEnable()
    {
        settingPanel.SetActive(false);
        buffPanel.SetActive(false);
        titlePanel.SetActive(true);
        bonusBtn.SetActive(WBManager.Instance.IsADReady(WbVideoStr.mission_mfzs));//开始游戏超级奖励
        WBManager.Instance.ShowPushItem(true);
        WBManager.Instance.ShowBanner();
        WBAudioManager.instance.PlayMusic("bgm", 0.75f, 1.0f, true, false, 0f);
        BuffManager.instance.ResetBuff();
    }
    private void OnDisable()
    {
        WBManager.Instance.ShowPushItem(false);
    }
    public void OpenSetting()
    {
        settingPanel.SetActive(true);
    }

    public void OnTouch()
    {
        // && binds tighter than ||, so this reads (ad ready and level ≥ 3) or level == 3; level 3
        // opens the buff panel even with no ad ready.
        if (WBManager.Instance.IsADReady(WbVideoStr.gift_mfzs) && MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelIndex >= 3 || MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelIndex == 3)
        {
            buffPanel.SetActive(true);
            titlePanel.SetActive(false);
            WBManager.Instance.ShowPushItem(false);
        }
        else
        {
            GameManager.Instance.StartSession();
            MonoBehaviourSingleton<GameControlleur>.Instance.gameStart = true;
        }
    }
}
