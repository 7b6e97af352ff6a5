/*
 * A shop entry that works out whether it is unlocked, shows the matching buttons, and handles
 * selecting and equipping. Unlock state is saved per GameObject name plus a fixed suffix, so items
 * with the same name share it, and renaming an item loses it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SHR_ShopItem : MonoBehaviour
{
    public SHR_Itemcategory category;

    public int itemindex;

    public bool IsUnlocked;

    public bool IsUnlockedByDefault;

    public bool isUnlockableWithMoney = true;

    public GameObject _equipButton;

    public GameObject _BuyButtonMoney;

    public GameObject _BuyButtonRewarded;

    public GameObject _lockPannel;

    public int unlockLevel;

    public Text unlockText;

    public Text equipText;

    public Color unequiped;

    public Color equiped;

    public Image EquipButtonImage;

    public Outline outline;

    /// <summary>
    /// Uses the same level check that UpdateDisplay uses to choose between buy buttons and the
    /// unlock-level text.
    /// </summary>
    public bool CanBeUnlocked => LevelManager.Instance.GetGlobalLevel() >= unlockLevel;

    private void CheckUnlock()
    {
        // When UA is set, items unlocked by default are unlocked at any level. Otherwise they also
        // need the global level to reach unlockLevel.
        if (SHR_ShopManager.Instance.UA)
        {
            if (IsUnlockedByDefault)
            {
                IsUnlocked = true;
            }
            else
            {
                IsUnlocked = PlayerPrefs.GetInt(base.gameObject.name + "AAZ", 0) == 1;
            }
        }
        else if (IsUnlockedByDefault && LevelManager.Instance.GetGlobalLevel() >= unlockLevel)
        {
            IsUnlocked = true;
        }
        else
        {
            // A true isPingCe unlocks every item that reaches this branch, whatever has been
            // saved.
            IsUnlocked = WBChannel.Instance.isPingCe || PlayerPrefs.GetInt(base.gameObject.name + "AAZ", 0) == 1;
        }
    }

    /// <summary>
    /// Call this after anything that changes unlock state or level. CheckUnlock runs first, so the
    /// buttons follow the latest saved data.
    /// </summary>
    public void UpdateDisplay()
    {
        CheckUnlock();
        if (IsUnlocked)
        {
            _equipButton.SetActive(true);
            _lockPannel.SetActive(false);
            _BuyButtonMoney.SetActive(false);
            _BuyButtonRewarded.SetActive(false);
            return;
        }
        if (LevelManager.Instance.GetGlobalLevel() >= unlockLevel)
        {
            unlockText.gameObject.SetActive(false);
            // Money takes priority over the rewarded button. The rewarded button only appears
            // while an ad for that slot is ready, and if none is ready, no buy button shows.
            if (isUnlockableWithMoney)
            {
                _BuyButtonMoney.SetActive(true);
                _BuyButtonRewarded.SetActive(false);
            }
            else if (WBManager.Instance.IsADReady(WbVideoStr.shop_mfzs))
            {
                _BuyButtonMoney.SetActive(false);
                _BuyButtonRewarded.SetActive(true);
            }
            else
            {
                _BuyButtonMoney.SetActive(false);
                _BuyButtonRewarded.SetActive(false);
            }
        }
        else
        {
            // Shows the level as unlockLevel + 1. For example, unlockLevel 4 displays 5.
            unlockText.text = "第" + (unlockLevel + 1) + "关\n解锁";
            unlockText.gameObject.SetActive(true);
            _BuyButtonMoney.SetActive(false);
            _BuyButtonRewarded.SetActive(false);
        }
        // Every locked path ends here, hiding the equip button and showing the lock panel.
        _equipButton.SetActive(false);
        _lockPannel.SetActive(true);
    }

    public void Equip()
    {
        EquipButtonImage.color = equiped;
        // Through EquipNew, this unequips the category's previously equipped item and saves this
        // item's index.
        category.EquipNew(this);
        equipText.text = "已装备";
    }

    public void Unequip()
    {
        EquipButtonImage.color = unequiped;
        equipText.text = "装备";
    }

    public void Unlock()
    {
        // Saved under the same name-based key that CheckUnlock reads.
        PlayerPrefs.SetInt(base.gameObject.name + "AAZ", 1);
        IsUnlocked = true;
    }

    public void Select()
    {
        VibrationManager.VibrateLight();
        // Only the outline's alpha changes: 1 here and 0 in UnSelect.
        Color effectColor = outline.effectColor;
        effectColor.a = 1f;
        outline.effectColor = effectColor;
        SHR_ShopManager.Instance.SelectNewItem(this);
        // Selecting a locked item highlights it and tells the manager, but does not equip it.
        if (IsUnlocked)
        {
            Equip();
        }
    }

    public void UnSelect()
    {
        Color effectColor = outline.effectColor;
        effectColor.a = 0f;
        outline.effectColor = effectColor;
    }
}
