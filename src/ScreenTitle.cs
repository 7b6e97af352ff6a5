/*
 * Sets the title to "Level " followed by the current level index, once when the scene starts.
 */
using TMPro;
using UnityEngine;

public class ScreenTitle : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _levelText;

    private void Start()
    {
        _levelText.text = "Level " + LevelManager.Instance.CurrentLevelIndex;
    }
}
