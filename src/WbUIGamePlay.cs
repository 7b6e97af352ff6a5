/*
 * In-game buff button: on enable it shows the held buff's icon and, for the auto-change buff,
 * listens to the player's timer to drain a fill bar over five seconds. The handler is subscribed
 * and unsubscribed under the same type check, and type is read again on each enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class WbUIGamePlay : MonoBehaviour
{
    public GameObject buffBtn;
    public Image buffIcon;
    public GameObject fillObj;
    public Image fill;
    public PlayerControlleur player;


    buffType type;

    private void OnEnable()
    {
        type = BuffManager.instance.GetBuffData();
        if (type != buffType.none)
        {
            buffBtn.SetActive(true);
            buffIcon.sprite = BuffManager.instance.GetBuffIcon();
            fillObj.SetActive(false);
            if (type == buffType.autoChange)
            {
                player.autoTimeChange += AutoTimeChange;
            }
        }
        else
        {
            fillObj.SetActive(false);
            buffBtn.SetActive(false);
        }
    }
    private void OnDisable()
    {
        if (type == buffType.autoChange)
        {
            player.autoTimeChange -= AutoTimeChange;
        }
    }
    void AutoTimeChange(float time)
    {
        //5秒时间触发道具效果
        if (type == buffType.autoChange)
        {
            if (time >= 5f)
            {
                fillObj.SetActive(false);

                buffBtn.SetActive(false);
            }
            else
            {
                fillObj.SetActive(true);
                // The fill runs from full to empty over 5 seconds; time 2 gives (5 - 2) / 5 = 0.6.
                fill.fillAmount = (5f - time) / 5f;
            }
        }
    }
    public void OnBuffBtn()
    {
        BuffManager.instance.UseBuff();
        // After use, the auto-change button stays up until AutoTimeChange sees 5 seconds; other
        // buffs hide it at once.
        if (type == buffType.autoChange)
        {
            buffBtn.SetActive(true);
            return;
        }
        buffBtn.SetActive(false);
    }
}
