/*
 * Win screen: shows the coins earned this level and offers a normal claim or a video claim worth
 * five times as much. Start also advances a hero-unlock meter kept in PlayerPrefs across levels;
 * when the meter fills and an ad is ready it shows the next hero popup, otherwise a native ad.
 * Disabling the screen hides the native ad and stops pending coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class WbUIWin : MonoBehaviour
{

    public GameObject norBtn;
    public GameObject videoBtn;
    public GameObject videoIcon;
    public Text moneyCount;
    public GameObject[] _heroPopus;//玩家获得超人
    /// <summary>
    /// Coins earned this level, read once in Start and paid out by either claim button.
    /// </summary>
    int count = 0;
    const string CURRENT_POPUP_KEY = "CurrentPopupKey";//当前是哪个弹窗
    const string CURRENT_FILL_KEY = "CurrentFillAmountKey";//当前弹窗进度
    public void Start()
    {
        count = CurrencyManager.Instance.GetTotalCurrencyThisLevel;
        moneyCount.text = $"{count}";
        //开始下一关之前，把所有弹窗创建出来隐藏掉，防止出现隐藏物体
        DisableAllPopups();

        int currentPopupIndex = PlayerPrefs.GetInt(CURRENT_POPUP_KEY, 0);
        // Once every popup has been used, the meter is neither advanced nor saved and no native ad
        // is shown here.
        if (currentPopupIndex < _heroPopus.Length)
        {
            Level cLevel = MonoBehaviourSingleton<LevelManager>.Instance.GetLevel();
            // Stored progress plus this level's gain; for example, 80 + 30 = 110 reaches 100 and
            // triggers a popup.
            float currentFillAmount = PlayerPrefs.GetInt(CURRENT_FILL_KEY, 0) + cLevel.ProgressUnlockHeroThisLevel;
            bool showNativeAd = true;
            if (currentFillAmount >= 100f)
            {
                if (WBManager.Instance.IsADReady(WbVideoStr.dj_mfzs))
                {
                    showNativeAd = false;
                    //弹窗情况，玩家获得新超人
                    _heroPopus[currentPopupIndex].gameObject.SetActive(true);
                    // DOTween scales the popup to 1.35 over 0.2 seconds with an overshooting ease.
                    _heroPopus[currentPopupIndex].gameObject.transform.DOScale(Vector3.one * 1.35f, 0.2f).SetEase(Ease.OutBack);
                }
                //弹窗冲洗倒计时
                currentFillAmount = 0f;
                // The meter resets and the index advances even when no ad was ready, so that popup
                // is skipped; progress above 100 is dropped.
                currentPopupIndex++;
            }
            if (showNativeAd)
            {
                WBManager.Instance.ShowNativeAd();
            }
            // Saved as an int, so fractional progress is truncated.
            PlayerPrefs.SetInt(CURRENT_FILL_KEY, (int)currentFillAmount);
            PlayerPrefs.SetInt(CURRENT_POPUP_KEY, currentPopupIndex);
        }
    }
    private void OnEnable()
    {
        // Level 1 offers only the video button, without its icon; later levels offer it only when
        // the double ad is ready, adding the normal button after 2.5 unscaled seconds.
        if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelIndex == 1)
        {
            videoBtn.SetActive(true);
            videoIcon.SetActive(false);
            norBtn.SetActive(false);
        }
        else
        {
            if (WBManager.Instance.IsADReady(WbVideoStr.double_mfzs))
            {
                videoBtn.SetActive(true);
                videoIcon.SetActive(true);
                norBtn.SetActive(false);
                StartCoroutine(DelayShowNormal());
            }
            else
            {
                videoBtn.SetActive(false);
                videoIcon.SetActive(false);
                norBtn.SetActive(true);
            }
        }
        CurrencyManager.Instance.currencyDisplayerPannel.SetActive(false);
    }
    IEnumerator DelayShowNormal()
    {
        yield return new WaitForSecondsRealtime(2.5f);
        norBtn.SetActive(true);
    }
    public void OnDisable()
    {
        WBManager.Instance.HideNativeAd();
        // Also stops DelayShowNormal if the screen closes within 2.5 seconds.
        StopAllCoroutines();
    }
    private void DisableAllPopups()
    {
        for (int i = 0; i < _heroPopus.Length; i++)
        {
            _heroPopus[i].gameObject.SetActive(false);
        }
    }
    public void DisableAllPopups2()
    {
        for (int i = 0; i < _heroPopus.Length; i++)
        {
            _heroPopus[i].gameObject.SetActive(false);
        }
        // Unlike DisableAllPopups, this also shows the native ad that Start skipped when a popup
        // appeared.
        WBManager.Instance.ShowNativeAd();
    }
    public void OnNormalBtn()
    {
        CurrencyManager.Instance.AddCurrency(count, 1);
        // Both buttons are hidden before loading, so neither can be pressed again.
        norBtn.SetActive(false);
        videoBtn.SetActive(false);
        MonoBehaviourSingleton<LevelManager>.Instance.LoadNextLevel();
        WBManager.Instance.ShowAD(WbVideoStr.level_win);
    }
    public void OnVideoBtn()
    {
        Debug.LogError(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelIndex);
        // Level 2 pays the 5x reward without playing a video; for example, 40 coins become 200.
        if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelIndex == 2)
        {
            CurrencyManager.Instance.AddCurrency(count * 5, 1);
            MonoBehaviourSingleton<LevelManager>.Instance.LoadNextLevel();
            return;
        }
        WBManager.Instance.ShowRewardVideo(WbVideoStr.double_mfzs, (val) =>
        {
            if (val)
            {
                CurrencyManager.Instance.AddCurrency(count * 5, 1);
                norBtn.SetActive(false);
                videoBtn.SetActive(false);
                MonoBehaviourSingleton<LevelManager>.Instance.LoadNextLevel();
            }
            else
            {
                WBManager.Instance.ShowFloatText("视频播放失败!");
            }
        });

    }
}
