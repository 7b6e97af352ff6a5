/*
 * After a successful rewarded video, closes popups, equips and saves the second skin, and grants
 * the hero's shop reward; if the video fails, shows a float text.
 */
using UnityEngine;

public class VB_UnlockSkin : MonoBehaviour
{
    public SkinSwitcher Switcher;

    public SuperHero hero;

    public WbUIWin uiWin;

    public void CollectReward()
    {
      WBManager.Instance.ShowRewardVideo(WbVideoStr.dj_mfzs, (bool val) => {
        if (val)
        {
          uiWin.DisableAllPopups2();
          Switcher.EquipSecondSkin();
          SHR_ShopManager.Instance.GetRewardedItemByCategory(hero);
        }
        else
        {
          WBManager.Instance.ShowFloatText("视频播放失败!");
        }
      });
    }

}
