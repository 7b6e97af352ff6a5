/*
 * A UI button that offers a rewarded ad and reflects whether one is available. Once
 * MonetizationManager exists, the button registers in its static rewardedButtons list, and the
 * manager's polling then refreshes it through SetStatus. ShowRewardedVideo asks the manager to
 * play an ad. When the ad ends, the manager calls CollectReward if it was finished or
 * RewardedClosed if not. Subclasses override those hooks to grant or cancel the reward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardedButton : MonoBehaviour
{
    /// <summary>
    /// When this is true, availability never turns the button on; only the disabling path runs.
    /// </summary>
    public bool ManuallyControlDisabling = true;
    public static bool collectedDuringThisGame = false;
    private bool inited = false;

    protected virtual void Start()
    {
        if (MonetizationManager.Instance != null)
            Initialize();
    }

    public void Initialize()
    {
        // The inited flag is set even when no manager exists, so UpdateStatus will not retry
        // registration. The button then relies on Start or the manager's Start to call Initialize
        // again.
        inited = true;
        if (MonetizationManager.Instance != null)
        {
            if (!MonetizationManager.rewardedButtons.Contains(this))
                MonetizationManager.rewardedButtons.Add(this);
            UpdateStatus();
        }
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so this can be the first call that initializes the button.
        UpdateStatus();
    }


    private void OnDestroy()
    {
        // Unregistering here keeps the manager's polling from reaching this button after it is
        // destroyed.
        if (MonetizationManager.Instance != null && MonetizationManager.rewardedButtons.Contains(this))
        {
            MonetizationManager.rewardedButtons.Remove(this);
        }
    }

    public void UpdateStatus()
    {
        if (inited == false)
            Initialize();

        if (MonetizationManager.Instance != null)
        {
            if (MonetizationManager.Instance.isRewardedAdAvailable)
            {
                if (!ManuallyControlDisabling)
                    EnableButton();
            }
            else
                DisableButton();
        }
    }

    public void SetStatus(bool isActive)
    {
        if (isActive)
        {
            if(!ManuallyControlDisabling)
                EnableButton();
        }
        else
            DisableButton();
    }

    public virtual void EnableButton()
    {
        if (MonetizationManager.Instance.isRewardedAdAvailable)
        {
            GetComponent<Button>().interactable = true;
        }
        else
        {
            GetComponent<Button>().interactable = false;
        }
    }

    public void DisableButton()
    {
        // When no ad is available, the button stays visible but cannot be clicked; otherwise the
        // whole GameObject is deactivated. With the manager's availability always true,
        // CollectReward therefore hides the button until something reactivates it.
        if (!MonetizationManager.Instance.isRewardedAdAvailable)
        {
            GetComponent<Button>().interactable = false;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public virtual void CollectReward()
    {
        // On succesfull advertising if one reward is collected, destroy respawn button and dont forget to set enable back in its OnEnable()
        DisableButton();
    }

    public virtual void RewardedClosed()
    {
    }

    public virtual void ShowRewardedVideo(string placementId)
    {
        if (MonetizationManager.Instance != null)
        {
            MonetizationManager.Instance.ShowRewarded(placementId, this);
        }
        else
        {
            Debug.LogError("No Monetization Manager found");
        }
    }
}
