using UnityEngine;

/// <summary>
/// Switches the game's screens. panels holds one GameObject per UIPanelName, at the enum's index;
/// a scene leaves empty the slots of screens it does not have.
/// </summary>
public class UIController : MonoBehaviourSingleton<UIController>
{
    public GameObject[] panels = new GameObject[6];

    /// <summary>
    /// Shown while a rewarded ad plays, so nothing can be tapped.
    /// </summary>
    public GameObject loadingLockScreen;

    public float showAnimationDuration = 0.3f;

    public void ShowPanel(UIPanelName panelName, bool hideOthers = false)
    {
        Show(panelName, hideOthers, showAnimationDuration);
    }

    public void ShowPanelInstantly(UIPanelName panelName, bool hideOthers = false)
    {
        Show(panelName, hideOthers, 0);
    }

    public void HidePanel(UIPanelName panelName)
    {
        panels[(int)panelName].SetActive(false);
    }

    /// <summary>
    /// Lifts every panel's bottom edge by offset, e.g. 100 to leave room for a banner, 0 to undo.
    /// </summary>
    public void SetScreenBottomOffset(float offset)
    {
        foreach (GameObject panel in panels)
        {
            RectTransform rect = panel != null ? panel.GetComponent<RectTransform>() : null;
            if (rect != null)
                rect.offsetMin = new Vector2(rect.offsetMin.x, offset);
        }
    }

    public void SetLoadingLockScreenState(bool state)
    {
        loadingLockScreen.SetActive(state);
    }

    private void Show(UIPanelName panelName, bool hideOthers, float duration)
    {
        if (hideOthers)
        {
            for (int i = 0; i < panels.Length; i++)
            {
                if (i != (int)panelName && panels[i] != null)
                    panels[i].SetActive(false);
            }
        }

        GameObject panel = panels[(int)panelName];
        panel.SetActive(true);
        UIPanelAnimation anim = panel.GetComponent<UIPanelAnimation>();
        if (anim != null)
            anim.ShowAnimation(duration);
    }
}
