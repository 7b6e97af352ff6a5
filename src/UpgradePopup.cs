/*
 * Shows one upgrade card and handles its buy buttons. UpgradeManager pushes in the shared price
 * through SetPriceText and affordability through UpdateDisplay. UpdateDisplay picks the price
 * banner, a reward-video banner when an ad is ready, or the full marker for the wall card (type
 * 0). The buy methods pay through UpgradeManager, or fall back to a reward video when the last
 * display found an ad. Level and unlock flags live in PlayerPrefs under keys built from the
 * GameObject name.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

public class UpgradePopup : MonoBehaviour {

	public int type;
	[SerializeField]
	private TextMeshProUGUI _priceText;

	[SerializeField]
	private Text _levelText;

	[SerializeField]
	private GameObject _classicBandeau;

	[SerializeField]
	private GameObject _rewaBandeau;

	[SerializeField]
	private GameObject fullObj;

	[SerializeField]
	private bool _isUnlockedByDefault;

	private bool _isUnlocked;
	public bool IsUnlocked 
	{
		get
		{
			return _isUnlocked;
		}
	}

	private bool hasAd = false;

	private int _levelUpgrade;

	private int _price;

	private bool _canBuy;

	private bool _hasBeenDisplayed;
	public bool HasBeenDisplayed
	{
		get
		{
			return _hasBeenDisplayed;
		}
	}

	void Awake()
	{
		// The keys come from the object name, so two cards with the same name share their level
		// and unlock state. The level starts at 1 when nothing is stored.
		_levelUpgrade = PlayerPrefs.GetInt(gameObject.name + "upgrade", 1);
		_levelText.text = "等级:" + _levelUpgrade.ToString ();

		// A stored 1 means unlocked. Cards unlocked by default write that flag so it persists.
		_isUnlocked = PlayerPrefs.GetInt(gameObject.name) == 1;
		if (_isUnlockedByDefault)
		{
			_isUnlocked = true;
			PlayerPrefs.SetInt(gameObject.name, 1);
		}
	}

	public void SetPriceText(int price)
    {
		this._price = price;
		_priceText.text = _price.ToString();
    }

	public void Display()
	{
		_hasBeenDisplayed = true;
		gameObject.SetActive(true);

		// Starts from zero scale so the half-second OutBack tween pops the card in.
		transform.localScale = Vector3.zero;
		transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
	}

	public void Unlock()
	{
		_isUnlocked = true;
		PlayerPrefs.SetInt(gameObject.name, 1);
	}

	public void UpdateDisplay(bool canBuy)
	{
        // An inactive card skips the update, so _canBuy and hasAd keep their values from the
        // previous call.
        if (!gameObject.activeSelf)
        {
            return;
        }
		this._canBuy = canBuy;

		if(canBuy) {
			// For the wall card, a full wall hides both banners and shows fullObj, whatever the
			// money.
			if (type == 0) {
				if (UpgradeManager.Instance.isWallFull ()) {
					_classicBandeau.SetActive (false);
					_rewaBandeau.SetActive (false);
					fullObj.SetActive (true);
				} else {
					_priceText.color = Color.white;
					_classicBandeau.SetActive (true);
					_rewaBandeau.SetActive (false);
				}
			} else {
				_priceText.color = Color.white;
				_classicBandeau.SetActive (true);
				_rewaBandeau.SetActive (false);
			}



		} else {
			if (type == 0) {

				if (UpgradeManager.Instance.isWallFull ()) {
					_classicBandeau.SetActive (false);
					_rewaBandeau.SetActive (false);
					fullObj.SetActive (true);

					return;
				}

				// hasAd decides whether the buy methods may play a reward video, and it is written
				// only on this path and the one below.
				if(WBManager.Instance.IsADReady(WbVideoStr.buff_mfzs)) {
					hasAd = true;
					_classicBandeau.SetActive(false);
					_rewaBandeau.SetActive(true);

				}else {
					_classicBandeau.SetActive(true);
					_rewaBandeau.SetActive(false);

					_priceText.color = Color.red;
					hasAd = false;
				}
				fullObj.SetActive (false);
				return;
			}

			if(WBManager.Instance.IsADReady(WbVideoStr.skin_mfzs)) {
				hasAd = true;
				_classicBandeau.SetActive(false);
				_rewaBandeau.SetActive(true);
			}else {
				_classicBandeau.SetActive(true);
				_rewaBandeau.SetActive(false);

				_priceText.color = Color.red;
				hasAd = false;
			}
			fullObj.SetActive (false);
		}
	}

	public void BuyUpgradeFlash()
    {
		UpgradeManager.Instance.SetLastClicked(this);

        // _canBuy comes from the last UpdateDisplay call, so the bank is checked again: the level
        // is raised only when the price can still be paid.
        if (_canBuy && CurrencyManager.Instance.totalCurrency >= _price)
        {

			UpgradeManager.Instance.BuyUpgradeFlash (true);
			_levelUpgrade++;
			PlayerPrefs.SetInt(gameObject.name + "upgrade", _levelUpgrade);
			_levelText.text = "等级:" + _levelUpgrade.ToString ();

        }
        else
        {
			if(hasAd) {
				// The level is raised only inside the callback, when the video reports true.
				WBManager.Instance.ShowRewardVideo(WbVideoStr.skin_mfzs, (bool val) => {
					if(val) {
						UpgradeManager.Instance.BuyUpgradeFlash (false);
						_levelUpgrade++;
						PlayerPrefs.SetInt(gameObject.name + "upgrade", _levelUpgrade);
						_levelText.text = "等级:" + _levelUpgrade.ToString ();
					}else {
						WBManager.Instance.ShowFloatText("视频播放失败!");
					}
				});


			}else {
				WBManager.Instance.ShowFloatText("钻石不足!");
			}

        }
    }

	public void BuyUpgradeWall()
	{
		UpgradeManager.Instance.SetLastClicked(this);
		// The full check runs first, so neither a payment nor a video starts for a maxed wall.
		if(UpgradeManager.Instance.isWallFull()) {
			WBManager.Instance.ShowFloatText("已满级!");
			return;
		}
		// Only _canBuy is checked here, and BuyWallUpgrade does the actual payment.
		if (_canBuy)
		{
			
			UpgradeManager.Instance.BuyWallUpgrade (true);

		}
		else
		{
			if(hasAd) {
				WBManager.Instance.ShowRewardVideo(WbVideoStr.buff_mfzs, (bool val) => {
					if(val) {
						UpgradeManager.Instance.BuyWallUpgrade (false);
					}else {
						WBManager.Instance.ShowFloatText("视频播放失败!");
					}

				});

			}else {
				WBManager.Instance.ShowFloatText("钻石不足!");
			}

		}
	}

 
}
