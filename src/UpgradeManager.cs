/*
 * Runs shop purchases and keeps their progress in PlayerPrefs. BuyUpgrade and BuyWallUpgrade
 * charge one shared price, the bought total times 100, and raise that total. Both then call
 * UpdateAllPopupDisplay, which reprices and refreshes every popup. The wall level is a stored
 * index into wallMults, read by CurrentWallMult and isWallFull, and OnWallUpgradeEvent fires on
 * each wall step. Popups reach this class through the static Instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class UpgradeManager : MonoBehaviour
{
    [SerializeField]
    private List<UpgradePopup> _upgrades;

	private const string UPGRADE_NUMBER_KEY = "UpgradeNumberKey";
	private const string TOTAL_UPGRADE_KEY = "TotalUpgradeKey";
	private const string WALL_UNLOCK_KEY = "WallUnlockKey";

	private int _currentUnlockedPopupIndex;

	private int _currentUpgradePrice;
	private int _totalUpgradeBought;
	private UpgradePopup _lastClicked;

	/// <summary>
	/// Reads the stored index on every access, so it follows an upgrade at once. The index must
	/// stay below wallMults.Length.
	/// </summary>
	public float CurrentWallMult {
		get {
			int unlocked = PlayerPrefs.GetInt(WALL_UNLOCK_KEY, 0);
			return wallMults [unlocked];
		}
	}

	public delegate void OnWallUpgrade();
	public static event OnWallUpgrade OnWallUpgradeEvent;

	[SerializeField]
	private float[] wallMults;

	public TextMeshProUGUI _finalUpgradeText;

	public static UpgradeManager Instance;

    private void Awake()
    {
		Instance = this;
		// With nothing stored the total starts at 1, so the first price is 100, not 0.
		_totalUpgradeBought = PlayerPrefs.GetInt(TOTAL_UPGRADE_KEY, 1);

		_finalUpgradeText.text = "X" + wallMults [PlayerPrefs.GetInt(WALL_UNLOCK_KEY)];
    }

    private void Start()
    {
        _currentUnlockedPopupIndex = PlayerPrefs.GetInt(UPGRADE_NUMBER_KEY, 1);

		_currentUpgradePrice = _totalUpgradeBought * 100;


        EnablePopups();

    }

    private void OnEnable()
    {
    }

	/// <summary>
	/// RemoveCurrency is tried first even when moneyneeded is false. Passing false only lets a
	/// failed payment still grant the step, and the reward-video path in UpgradePopup uses it that
	/// way. A failed payment with moneyneeded true changes nothing except the popup refresh.
	/// </summary>
	public void BuyWallUpgrade(bool moneyneeded = true) {
		if(CurrencyManager.Instance.RemoveCurrency(_currentUpgradePrice))
		{
			int curidx = PlayerPrefs.GetInt(WALL_UNLOCK_KEY, 0);
			if(wallMults[curidx] >= wallMults[wallMults.Length - 1]) {
				Debug.LogError("NO MORE WALLS TO UNLOCK");
				return;
			} else {
				curidx++;
				PlayerPrefs.SetInt(WALL_UNLOCK_KEY, curidx);
				_finalUpgradeText.text = "X" + wallMults [curidx];

				if(OnWallUpgradeEvent != null) {
					OnWallUpgradeEvent();
				}

				_totalUpgradeBought++;
				PlayerPrefs.SetInt(TOTAL_UPGRADE_KEY, _totalUpgradeBought);

				VibrationManager.VibrateSuccess ();
			}
		} else {
            if (!moneyneeded)
            {
                int curidx = PlayerPrefs.GetInt(WALL_UNLOCK_KEY, 0);
                if (wallMults[curidx] >= wallMults[wallMults.Length - 1])
                {
                    WBManager.Instance.ShowFloatText("已满级!");
                    return;
                }
                else
                {
                    curidx++;
                    PlayerPrefs.SetInt(WALL_UNLOCK_KEY, curidx);
                    _finalUpgradeText.text = "X" + wallMults[curidx];

                    if (OnWallUpgradeEvent != null)
                    {
                        OnWallUpgradeEvent();
                    }

                    _totalUpgradeBought++;
                    PlayerPrefs.SetInt(TOTAL_UPGRADE_KEY, _totalUpgradeBought);

                    VibrationManager.VibrateSuccess();
                }

            }
		}
		UpdateAllPopupDisplay();
	}

	/// <summary>
	/// Compares values rather than indices, so the wall counts as full once its multiplier reaches
	/// the last entry of wallMults.
	/// </summary>
	public bool isWallFull() {
		bool ret = false;

		int curidx = PlayerPrefs.GetInt(WALL_UNLOCK_KEY, 0);
		if(wallMults[curidx] >= wallMults[wallMults.Length - 1]) {
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// Charges the shared price, or, when moneyNeeded is false, grants the purchase anyway after a
	/// failed payment. The per-hero level is stored by the calling popup, not here.
	/// </summary>
	public void BuyUpgrade(SuperHero hero, bool moneyNeeded = true)
    {
		

        if (CurrencyManager.Instance.RemoveCurrency(_currentUpgradePrice))
        {
			

			_totalUpgradeBought++;

			PlayerPrefs.SetInt(TOTAL_UPGRADE_KEY, _totalUpgradeBought);

			VibrationManager.VibrateSuccess();
        }
        else
        {
            if (!moneyNeeded)
            {
				
				_totalUpgradeBought++;

                PlayerPrefs.SetInt(TOTAL_UPGRADE_KEY, _totalUpgradeBought);
                VibrationManager.VibrateSuccess();
            }

        }

      

		UpdateAllPopupDisplay();

    }

    public void UpdateAllPopupDisplay()
    {

		// Worked example: after four purchases the total is 5, so every popup shows 500. Each
		// popup is marked affordable only if the current currency covers that price.
		_currentUpgradePrice = _totalUpgradeBought * 100;

        for (int i = 0; i < _upgrades.Count; i++)
        {
            _upgrades[i].SetPriceText(_currentUpgradePrice);
            _upgrades[i].UpdateDisplay(CurrencyManager.Instance.totalCurrency >= _currentUpgradePrice);
        }

    }
    public void SetLastClicked(UpgradePopup lastClicked)
    {
        _lastClicked = lastClicked;
    }

	/// <summary>
	/// These wrappers only choose the SuperHero value. BuyUpgradeMonkey passes Spiderman and
	/// BuyUpgradeInvi passes InvisibleWomen.
	/// </summary>
	public void BuyUpgradeFlash(bool moneyNeeded = true) {
		BuyUpgrade(SuperHero.Flash, moneyNeeded);
	}

	public void BuyUpgradeMonkey(bool moneyNeeded = true) {
		BuyUpgrade(SuperHero.Spiderman, moneyNeeded);
	}

	public void BuyUpgradeHulk(bool moneyNeeded = true) {
		BuyUpgrade(SuperHero.Hulk, moneyNeeded);
	}

	public void BuyUpgradeAqua(bool moneyNeeded = true) {
		BuyUpgrade(SuperHero.Aquaman, moneyNeeded);

	}

	public void BuyUpgradeAnt(bool moneyNeeded = true) {
		BuyUpgrade(SuperHero.Antman, moneyNeeded);

	}

	public void BuyUpgradeInvi(bool moneyNeeded = true) {
		BuyUpgrade(SuperHero.InvisibleWomen, moneyNeeded);

	}

	public void BuyUpgradeSuperman(bool moneyNeeded = true) {
		BuyUpgrade(SuperHero.Superman, moneyNeeded);
	}




    private void EnablePopups()
    {
        for (int i = 0; i < _upgrades.Count; i++)
        {
			_upgrades[i].gameObject.SetActive(true);
        }
        UpdateAllPopupDisplay();
    }

    /// <summary>
    /// Saves the new count first, then unlocks indices 0 through the old count. With a count of 2
    /// it unlocks 0, 1 and 2, so the count must stay below _upgrades.Count.
    /// </summary>
    public void AddPopup()
    {
		//unlocked one more popup
		PlayerPrefs.SetInt(UPGRADE_NUMBER_KEY, _currentUnlockedPopupIndex + 1);
		for (int i = 0; i < _currentUnlockedPopupIndex + 1; i++) {
			_upgrades [i].Unlock ();
		}
		_currentUnlockedPopupIndex++;

    }

	public int GetTotalUpgrade() {
		return _totalUpgradeBought;
	}

}
