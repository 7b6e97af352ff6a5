/*
 * Settings panel that toggles sound and vibration, each stored as an int where 1 means on and any
 * other value means off, with a pair of on/off icons for each. While open it hides the push item
 * and restores it on close; two buttons open the privacy policy and user agreement through
 * CoreManager.
 */
using UnityEngine;

public class WbSettingPanel : MonoBehaviour
{
    public GameObject soundOpen;
    public GameObject soundOff;
    public GameObject virbaOn;
    public GameObject virbaOff;
    private void OnEnable()
    {
        SetShow();
        WBManager.Instance.ShowPushItem(false);
    }
    private void OnDisable()
    {
        WBManager.Instance.ShowPushItem(true);
    }
    public void SetShow()
    {
        soundOpen.SetActive(WBDataManager.instance.GetSoundSetting() == 1);
        // Each off icon takes the opposite of its on icon's state, so exactly one of each pair is
        // shown.
        soundOff.SetActive(!soundOpen.activeSelf);
        virbaOn.SetActive(WBDataManager.instance.GetVirbaSetting() == 1);
        virbaOff.SetActive(!virbaOn.activeSelf);
    }
    public void OnSound()
    {
        bool sound = WBDataManager.instance.GetSoundSetting() == 1;
        // Flip, save, refresh the icons, then apply the new state; vibration follows the same
        // order.
        sound = !sound;
        WBDataManager.instance.SetSound(sound ? 1 : 0);
        SetShow();
        WBAudioManager.instance.SetSound(sound);
    }
    public void OnVirba()
    {
        bool virba = WBDataManager.instance.GetVirbaSetting() == 1;
        virba = !virba;
        WBDataManager.instance.SetVirba(virba ? 1 : 0);
        SetShow();
        MoreMountains.NiceVibrations.MMVibrationManager.SetHapticsActive(virba);
    }
    public void OnYsBtn()
    {
        Obdatec.Extend.MonoSingleton<Obdatec.CoreManager, Obdatec.CoreBase>.Instance.OpenPrivacyPolicy();
    }
    public void OnUserAgreeBtn()
    {
        Obdatec.Extend.MonoSingleton<Obdatec.CoreManager, Obdatec.CoreBase>.Instance.OpenUserAgreementByWeb();
    }
    public void OnClose()
    {
        gameObject.SetActive(false);
    }
}
