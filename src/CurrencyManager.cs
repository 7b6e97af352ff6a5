using UnityEngine;

/// <summary>
/// The gem bank, saved in PlayerPrefs, plus the gems picked up in the current level and the
/// multiplier the last broken wall gave them.
/// </summary>
public class CurrencyManager : MonoBehaviourSingleton<CurrencyManager>
{
    private const string TOTAL_CURRENCY_KEY = "TotalCurrencyKey";

    /// <summary>
    /// The HUD gem counter; the win and lose screens hide it.
    /// </summary>
    public GameObject currencyDisplayerPannel;

    private int _currencyForThisLevel;
    private int _currentMultiplicator = 1;

    /// <summary>
    /// The saved bank; read and written straight through PlayerPrefs.
    /// </summary>
    public int totalCurrency
    {
        get => PlayerPrefs.GetInt(TOTAL_CURRENCY_KEY, 0);
        private set => PlayerPrefs.SetInt(TOTAL_CURRENCY_KEY, value);
    }

    public int CurrencyForThisLevel => _currencyForThisLevel;

    public int CurrentMultiplicator => _currentMultiplicator;

    /// <summary>
    /// This level's gems times the wall multiplier, e.g. 12 gems behind a X3 wall give 36.
    /// </summary>
    public int GetTotalCurrencyThisLevel => _currencyForThisLevel * _currentMultiplicator;

    public void AddCurrency(int amount, int multiplicator)
    {
        totalCurrency += amount * multiplicator;
    }

    /// <summary>
    /// Takes the price from the bank. When the bank is short nothing is taken and false comes back.
    /// </summary>
    public bool RemoveCurrency(int price)
    {
        if (totalCurrency < price)
            return false;

        totalCurrency -= price;
        return true;
    }

    /// <summary>
    /// worldPos is where the gem was picked up; only the count is kept.
    /// </summary>
    public void AddCurrencyForThisLevel(int amount, Vector3 worldPos)
    {
        _currencyForThisLevel += amount;
    }

    public void RemoveCurrencyThisLevel(int amount)
    {
        _currencyForThisLevel -= amount;
    }

    public void SetMultiplicator(int multiplicator)
    {
        _currentMultiplicator = multiplicator;
    }
}
