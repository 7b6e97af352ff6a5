/*
 * Tracks and saves which hero popup the player is on and how full its progress is, using
 * PlayerPrefs so it survives restarts. Start turns off every popup, reloads the saved index and
 * fill, and shows either that popup or the end popup once all are used up. DisplayPopup sets the
 * popup's starting fill and then aims it at that fill plus this level's unlock progress.
 * OnFillCompleted reads the popup's fill, moves on to the next popup when it reaches 100, and
 * saves both values.
 */
using UnityEngine;

public class PopupManager : MonoBehaviour
{
    [SerializeField]
    private HeroPopup[] _heroPopus;

    [SerializeField]
    private Transform _continueButton;

    [SerializeField]
    private Transform _unlockButton;

    [SerializeField]
    private GameObject _popupend;

    private HeroPopup _currentPopup;

    private int _currentPopupIndex;

    private int _currentFillAmount;

    private const string CURRENT_POPUP_KEY = "CurrentPopupKey";

    private const string CURRENT_FILL_AMOUNT_KEY = "CurrentFillAmountKey";

    public static PopupManager Instance;

    public HeroPopup CurrentPopup => _currentPopup;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        DisableAllPopups();
        _currentPopupIndex = PlayerPrefs.GetInt(CURRENT_POPUP_KEY, 0);
        // The end popup always starts at 0. For example, with 3 popups and a saved index of 3, the
        // end popup is shown.
        if (_currentPopupIndex >= _heroPopus.Length)
        {
            _currentPopup = _popupend.GetComponent<HeroPopup>();
            DisplayPopup(_currentPopup, 0);
        }
        else
        {
            _currentPopup = _heroPopus[_currentPopupIndex];
            int fillAmount = PlayerPrefs.GetInt(CURRENT_FILL_AMOUNT_KEY, 0);
            DisplayPopup(_currentPopup, fillAmount);
        }
    }

    private void DisplayPopup(HeroPopup popup, int fillAmount)
    {
        Level currentLevel = LevelManager.Instance.GetLevel();
        _currentPopup.gameObject.SetActive(value: true);
        _currentPopup.SetFillAmount(fillAmount);
        _currentPopup.SetDiamondAmount(CurrencyManager.Instance.GetTotalCurrencyThisLevel);
        // Example: if CurrentFillAmount is 60 and ProgressUnlockHeroThisLevel is 25, the fill is
        // aimed at 85.
        _currentPopup.ReachFillAmount(_currentPopup.CurrentFillAmount + currentLevel.ProgressUnlockHeroThisLevel);
    }

    private void DisableAllPopups()
    {
        for (int i = 0; i < _heroPopus.Length; i++)
        {
            _heroPopus[i].gameObject.SetActive(value: false);
        }
    }

    public void OnFillCompleted()
    {
        Debug.LogError("A");
        // At 100 or more, the next popup starts empty. Below that, the reached fill is kept so the
        // same popup resumes there.
        if (_currentPopup.CurrentFillAmount >= 100)
        {
            Debug.LogError("B");
            _currentPopup.OpenCallToAction();
            _currentFillAmount = 0;
            _currentPopupIndex++;
            Debug.LogError("C");
        }
        else
        {
            _currentFillAmount = _currentPopup.CurrentFillAmount;
        }
        // Both keys are written on every call, so the values Start reads next time are the ones
        // from the latest completed fill.
        PlayerPrefs.SetInt(CURRENT_POPUP_KEY, _currentPopupIndex);
        PlayerPrefs.SetInt(CURRENT_FILL_AMOUNT_KEY, _currentFillAmount);
        Debug.LogError(_currentPopupIndex);
    }
}
