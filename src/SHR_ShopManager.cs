/*
 * Runs a skin shop: it tracks the selected shop item, sells it or grants it for free, and sends
 * skin button presses to each hero's SkinSwitcher. Awake publishes this object as a static
 * Instance and hides its parent, so OnEnable refreshes every item and category each time the shop
 * is shown. TryBuy and UnlockSpecificItem both unlock the item, refresh its display, select it,
 * and then invoke the onClick of its first child's Button. The per-skin methods equip a skin only
 * when the selected item is unlocked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SHR_ShopManager : MonoBehaviour
{
    [SerializeField]
    public SkinSwitcher FlashSwitcher;
    [SerializeField]
    public SkinSwitcher SpidermanSwitcher;
    [SerializeField]
    public SkinSwitcher HulkSwitcher;
    [SerializeField]
    public SkinSwitcher AquamanSwitcher;
    [SerializeField]
    public SkinSwitcher AntmanSwitcher;
    [SerializeField]
    public SkinSwitcher SupermanSwitcher;
    [SerializeField]
    public SkinSwitcher InvisibleSwitcher;

    /// <summary>
    /// One flat price that TryBuy charges for any item.
    /// </summary>
    [SerializeField]
    public int _itemPrice = 300;

    [SerializeField]
    public List<SHR_Itemcategory> itemCategories = new List<SHR_Itemcategory>();

    public List<SHR_ShopItem> AllShopItems = new List<SHR_ShopItem>();           //all shop items

    public SHR_ShopItem _currentlySelected;     // current shopitem selected

    public bool UA;
    #region Sigleton

    /// <summary>
    /// Assigned in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    public static SHR_ShopManager Instance;
    private void Awake()
    {
        Instance = this;
        // Hides the parent after registering, so the shop starts closed while Instance is already
        // usable.
        transform.parent.gameObject.SetActive(false);
    }
    #endregion


    // select an new item , if you are already selecting an item you will first unselect the current one
    public void SelectNewItem(SHR_ShopItem newItem)
    {
        // Unselects the previous item only when it differs, so choosing the same item again keeps
        // it selected.
        if (_currentlySelected != null && _currentlySelected != newItem)
        {
            _currentlySelected.UnSelect();
        }
        _currentlySelected = newItem;
    }

    public void SelectItem(SHR_ShopItem item)
    {
        // Replaces the selection without calling UnSelect on the old item, unlike SelectNewItem.
        _currentlySelected = item;
    }

    //tenta de comprar um item caso já esteja Selecionado
    //withMoney --> caso seja false o item sera desbloqueado sem descontar os diamantes (recompensa)
    public void TryBuy(bool withMoney = true)
    {
       
        // Both branches need _currentlySelected to be set. The paid branch goes on only when
        // RemoveCurrency reports success.
        if (withMoney)
        {
            if (CurrencyManager.Instance.RemoveCurrency(_itemPrice))
            {
                _currentlySelected.Unlock();
                _currentlySelected.UpdateDisplay();

                _currentlySelected.Select();

                // Clicking the item's first child button runs its own click handlers, so child 0
                // must hold a Button.
                _currentlySelected.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
            }
            else
            {
                // When there isn't enough currency, nothing is unlocked; a floating message is
                // shown and a failure vibration plays.
                WBManager.Instance.ShowFloatText("钻石不足!");
                VibrationManager.VibrateFailure();
            }
        }
        else
        {
            // Reward path: the item is unlocked without any currency being removed.
            _currentlySelected.Unlock();
            _currentlySelected.UpdateDisplay();

            _currentlySelected.Select();

            _currentlySelected.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
        }

    }

    /// <summary>
    /// Runs the same unlock, refresh, select and click steps as TryBuy, for an item passed in
    /// rather than the current selection.
    /// </summary>
    public void UnlockSpecificItem(SHR_ShopItem specificItem)
    {
        specificItem.Unlock();
        specificItem.UpdateDisplay();
        specificItem.Select();
        specificItem.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
    }

    private void OnEnable()
    {
        UpdateAllDisplay();
    }

    public void UpdateAllDisplay()
    {
        // Refreshes every item's display first, then has each category select its equipped item.
        for (int i = 0; i < AllShopItems.Count; i++)
        {
            AllShopItems[i].UpdateDisplay();            //update display of all shop items
        }
        for (int i = 0; i < itemCategories.Count; i++)
        {
            itemCategories[i].SelectCurrentlyEquipped();
        }
    }

    //FLASH
    public void FlashVanilla()
    {
        // Flash passes true to its switcher, while the other heroes' methods below pass false;
        // what the flag does is decided inside SkinSwitcher.
        if(_currentlySelected.IsUnlocked)
        FlashSwitcher.EquipVanillaSkin(true);
    }

    public void FlashFirstSkin()
    {
        if (_currentlySelected.IsUnlocked)
        FlashSwitcher.EquipFirstSkin(true);
    }

    public void FlashSecondSkin()
    {
        if (_currentlySelected.IsUnlocked)
        FlashSwitcher.EquipSecondSkin(true);
    }

    //Spiderman
    public void SpiderManVanilla()
    {
        // Like the other skin methods, this reads _currentlySelected without a null check, so a
        // selection must exist.
        if(_currentlySelected.IsUnlocked)
        SpidermanSwitcher.EquipVanillaSkin(false);
    }

    public void SpidermanFirstSkin()
    {
        if (_currentlySelected.IsUnlocked)
        SpidermanSwitcher.EquipFirstSkin(false);
    }

    public void SpidermanSecondSkin()
    {
        
        if (_currentlySelected.IsUnlocked)
            SpidermanSwitcher.EquipSecondSkin(false);
    }

    public void HulkVanilla()
    {
        if(_currentlySelected.IsUnlocked)
        HulkSwitcher.EquipVanillaSkin(false);
    }

    public void HulkFirstSkin()
    {
        if (_currentlySelected.IsUnlocked)
        HulkSwitcher.EquipFirstSkin(false);
    }

    public void HulkSecondSkin()
    {
        
        if (_currentlySelected.IsUnlocked)
        HulkSwitcher.EquipSecondSkin(false);
    }

    public void AquamanVanilla()
    {
        if(_currentlySelected.IsUnlocked)
        AquamanSwitcher.EquipVanillaSkin(false);
    }

    public void AquamanFirstSkin()
    {
        if (_currentlySelected.IsUnlocked)
        AquamanSwitcher.EquipFirstSkin(false);
    }

    public void AquamanSecondSkin()
    {
        
        if (_currentlySelected.IsUnlocked)
        AquamanSwitcher.EquipSecondSkin(false);
    }

    public void AntmanVanilla()
    {
        if(_currentlySelected.IsUnlocked)
        AntmanSwitcher.EquipVanillaSkin(false);
    }

    public void AntmanFirstSkin()
    {
        if (_currentlySelected.IsUnlocked)
        AntmanSwitcher.EquipFirstSkin(false);
    }

    public void AntmanSecondSkin()
    {
        
        if (_currentlySelected.IsUnlocked)
        AntmanSwitcher.EquipSecondSkin(false);
    }

    public void SupermanVanilla()
    {
        if(_currentlySelected.IsUnlocked)
        SupermanSwitcher.EquipVanillaSkin(false);
    }

    public void SupermanFirstSkin()
    {
        if (_currentlySelected.IsUnlocked)
        SupermanSwitcher.EquipFirstSkin(false);
    }

    public void SupermanSecondSkin()
    {
        
        if (_currentlySelected.IsUnlocked)
        SupermanSwitcher.EquipSecondSkin(false);
    }

    public void InvisibleVanilla()
    {
        if(_currentlySelected.IsUnlocked)
        InvisibleSwitcher.EquipVanillaSkin(false);
    }

    public void InvisibleFirstSkin()
    {
        if (_currentlySelected.IsUnlocked)
        InvisibleSwitcher.EquipFirstSkin(false);
    }

    public void InvisibleSecondSkin()
    {
        
        if (_currentlySelected.IsUnlocked)
        InvisibleSwitcher.EquipSecondSkin(false);
    }

    public void GetRewardedItemByCategory(SuperHero category)
    {
        // List.Find returns null when nothing matches. A category with no matching hero, or no
        // item that is locked against money purchase, therefore fails here or in
        // UnlockSpecificItem.
        SHR_ShopItem rewardedItem = itemCategories.Find(t => t.hero == category)._items.Find(t => !t.isUnlockableWithMoney);
        UnlockSpecificItem(rewardedItem);
    }
}
