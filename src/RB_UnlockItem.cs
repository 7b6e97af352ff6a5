/*
 * Plays a rewarded video and, if playback succeeds, asks the shop manager to try a purchase.
 * Otherwise it shows a floating failure message.
 */
using UnityEngine;

public class RB_UnlockItem : MonoBehaviour
{
    public void CollectReward()
    {
        WBManager.Instance.ShowRewardVideo(WbVideoStr.shop_mfzs, delegate(bool val)
        {
            if (val)
            {
                SHR_ShopManager.Instance.TryBuy(false);
            }
            else
            {
                WBManager.Instance.ShowFloatText("视频播放失败!", null);
            }
        });
    }
}
