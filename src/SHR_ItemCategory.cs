/*
 * Groups shop items that can be equipped. It saves the equipped item's index in PlayerPrefs under
 * the key held in save, and makes sure only one item shows as equipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class SHR_Itemcategory : MonoBehaviour
{
    public SuperHero hero;

    public List<SHR_ShopItem> _items;

    public string save;

    private int currentlySelectedIndex;

    public SHR_ShopItem _currentlySelected;

    private void Awake()
    {
        currentlySelectedIndex = PlayerPrefs.GetInt(save, 0);
    }

    public void SelectCurrentlyEquipped()
    {
        // The saved value is read again here, so a change made since Awake is picked up. An index
        // outside the list equips nothing.
        currentlySelectedIndex = PlayerPrefs.GetInt(save, 0);
        for (int i = 0; i < _items.Count; i++)
        {
            if (i == currentlySelectedIndex)
            {
                // Equip calls back into EquipNew. Because the saved value is an item's itemindex
                // but is looked up as a list position, the two need to match.
                _items[i].Equip();
                break;
            }
        }
    }

    public void EquipNew(SHR_ShopItem newItemToEquip)
    {
        // Unequip is skipped when the same item is chosen again, so its equipped look is not
        // cleared.
        if (_currentlySelected != null && _currentlySelected != newItemToEquip)
        {
            _currentlySelected.Unequip();
        }
        _currentlySelected = newItemToEquip;
        PlayerPrefs.SetInt(save, newItemToEquip.itemindex);
    }
}
