/*
 * Opening pops the call-to-action up from zero scale with an overshoot and hides the push item;
 * closing hides both it and restores the push item.
 */
using UnityEngine;
using DG.Tweening;

public class CTA_BonusLevel : MonoBehaviour
{
    [SerializeField] private GameObject _CTA;

    public void OpenCTA()
    {
        _CTA.gameObject.SetActive(true);
        _CTA.transform.localScale = Vector3.zero;
        _CTA.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

        WBManager.Instance.ShowPushItem(false);
    }

    public void CloseCTA()
    {
        _CTA.gameObject.SetActive(false);

        WBManager.Instance.ShowPushItem(true);
    }
}
