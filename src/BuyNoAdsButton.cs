using UnityEngine;

/// <summary>
/// Marks the no-ads purchase button; MonetizationManager.RemoveAds finds it and hides it.
/// </summary>
public class BuyNoAdsButton : MonoBehaviour
{
}
