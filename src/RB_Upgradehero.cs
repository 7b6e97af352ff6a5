/*
 * Overrides the rewarded-button reward hook with a body that does nothing.
 */
using UnityEngine;

public class RB_Upgradehero : RewardedButton
{
    public override void CollectReward()
    {
    }
}
