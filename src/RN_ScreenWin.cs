/*
 * Fills the win screen's two labels from the currency manager: this level's total currency, and
 * the current multiplier followed by an X, for example 3X.
 */
using TMPro;
using UnityEngine;

public class RN_ScreenWin : MonoBehaviourSingleton<RN_ScreenWin>
{
    [SerializeField] private TextMeshProUGUI _currencyText;
    [SerializeField] private TextMeshProUGUI _multiplicatorText;

    public void UpdateWinScreen()
    {
        _currencyText.text = CurrencyManager.Instance.GetTotalCurrencyThisLevel.ToString();
        _multiplicatorText.text = CurrencyManager.Instance.CurrentMultiplicator.ToString() + "X";
    }
    
}
