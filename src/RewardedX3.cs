/*
 * Rewarded button that resumes the mini-game needle when the ad closes and pays the multiplied
 * amount on reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardedX3 : RewardedButton
{
    public MiniGameCurrencyUI minGameScript;

    public override void RewardedClosed()
    {
        base.RewardedClosed();
        minGameScript.ContinueReward();
    }

	public override void CollectReward()
	{
		minGameScript.CollectCurrencyRewarded();
	}
}
