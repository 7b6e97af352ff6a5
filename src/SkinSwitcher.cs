/*
 * Keeps one of three skin objects active and saves the choice in PlayerPrefs under the
 * GameObject's name plus "ZZZ", so objects with different names keep separate choices. Awake reads
 * the saved index and calls the matching equip method. That method toggles the objects, saves the
 * index again and records the skin in CurrentlyEquiped.
 */
using UnityEngine;


public class SkinSwitcher : MonoBehaviour
{
  public SuperHero superHero;
  public GameObject _vanillaSkin;
  public GameObject _firstSkin;
  public GameObject _secondSkin;
  
  public GameObject CurrentlyEquiped;
  public bool isFlash = false;

  private int skinIndex;

  void Awake()
  {
    CurrentlyEquiped = _vanillaSkin;
    // Index 0, 1 or 2 selects vanilla, first or second skin; any other value leaves
    // CurrentlyEquiped on vanilla with no SetActive calls.
    skinIndex = PlayerPrefs.GetInt(this.gameObject.name + "ZZZ", 0);

    if (skinIndex == 0)
    {
      EquipVanillaSkin();
      return;
    }
    if (skinIndex == 1)
    {
      EquipFirstSkin();
      return;
    }
    if (skinIndex == 2)
    {
      EquipSecondSkin();
      return;
    }
  }


  /// <summary>
  /// Passing false saves the choice and updates CurrentlyEquiped without changing which object is
  /// active.
  /// </summary>
  public void EquipVanillaSkin(bool activate = true)
  {
    if (activate)
    {
      _vanillaSkin.SetActive(true);
      _firstSkin.SetActive(false);
      _secondSkin.SetActive(false);
    }
    PlayerPrefs.SetInt(this.gameObject.name + "ZZZ", 0);

    CurrentlyEquiped = _vanillaSkin;
  }

  public void EquipFirstSkin(bool activate = true)
  {
    if (activate)
    {
      _vanillaSkin.SetActive(false);
      _firstSkin.SetActive(true);
      _secondSkin.SetActive(false);
    }
    PlayerPrefs.SetInt(this.gameObject.name + "ZZZ", 1);

    CurrentlyEquiped = _firstSkin;
  }

  public void EquipSecondSkin(bool activate = true)
  {
    if (activate)
    {
      _vanillaSkin.SetActive(false);
      _firstSkin.SetActive(false);
      _secondSkin.SetActive(true);
    }
    PlayerPrefs.SetInt(this.gameObject.name + "ZZZ", 2);

    CurrentlyEquiped = _secondSkin;
  }
}
