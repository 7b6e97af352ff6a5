/*
 * Lose screen: shows a native ad and hides the currency panel while open; retry loads the next
 * level and shows the failure ad.
 */
using UnityEngine;

public class WbUILose : MonoBehaviour
{
    private void OnEnable()
    {
        WBManager.Instance.ShowNativeAd();
        CurrencyManager.Instance.currencyDisplayerPannel.SetActive(false);
    }
    public void OnRetry()
    {
        MonoBehaviourSingleton<LevelManager>.Instance.LoadNextLevel();
        WBManager.Instance.ShowAD(WbVideoStr.level_fail);
    }

    private void OnDisable()
    {
        WBManager.Instance.HideNativeAd();
    }
}
