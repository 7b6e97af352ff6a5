/*
 * Drives a popup with a percentage progress bar, a diamond count and a call-to-action button. Fill
 * values are whole percents mapped onto the image's 0 to 1 fill. ReachFillAmount animates toward a
 * target, updates the text on the way and tells PopupManager when it is done. The call-to-action
 * starts at zero scale and pops open; closing it shrinks it and asks WBManager to show a native
 * ad.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HeroPopup : MonoBehaviour
{
    [SerializeField] private Image _fillImage;
    [SerializeField] private TextMeshProUGUI _fillProgressText;
    [SerializeField] private TextMeshProUGUI _diamondAmountText;
    [SerializeField] private MiniGameCurrencyUI _currencyMiniGame;
    [SerializeField] private GameObject _callToAction;

    /// <summary>
    /// Truncates, so a fill of 0.456 reads as 45.
    /// </summary>
    public int CurrentFillAmount => (int) (_fillImage.fillAmount * 100);

    private void Start()
    {
        _callToAction.transform.localScale = Vector3.zero;
    }

    public void SetFillAmount(int amount)
    {
        _fillImage.fillAmount = amount * .01f;
        _fillProgressText.text = "PROGRESS " + amount + " %";
    }

    public void ReachFillAmount(int targetFillAmount)
    {
        var target = targetFillAmount * .01f;


        _fillImage.DOFillAmount(target, 1.5f)
            .OnUpdate(() => _fillProgressText.text = "PROGRESS " + (_fillImage.fillAmount * 100).ToString("00") + " %")
            .OnComplete(() => PopupManager.Instance.OnFillCompleted());

    }

    public void SetDiamondAmount(int amount)
    {
        Debug.LogError("AMOUNT CURRENCY " + amount);
        _diamondAmountText.text = amount.ToString();
        _currencyMiniGame.Init(amount);
    }

    public void OpenCallToAction()
    {
        _callToAction.SetActive(true);
        _callToAction.transform.DOScale(Vector3.one * 1.35f, .2f).SetEase(Ease.OutBack);
    }

    public void CloseCallToAction()
    {
        _callToAction.transform.DOScale(Vector2.zero, .5f).SetEase(Ease.InBack);
        WBManager.Instance.ShowNativeAd();
    }
}
