/*
 * Animates a tutorial finger image bobbing up and down, and shows or hides it on request.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutoFingers : MonoBehaviour
{
    private Image imageFinger;

    private void Start()
    {
        imageFinger = GetComponent<Image>();
        // Moves 50 units down and back every 0.5 s forever. Independent update keeps it moving
        // while timeScale is 0.
        base.transform.DOLocalMoveY(base.transform.localPosition.y - 50f, 0.5f, snapping: false).SetLoops(-1, LoopType.Yoyo).SetUpdate(isIndependentUpdate: true);
        // Starts hidden. ShowFinger and HideFinger both use imageFinger, which is assigned above.
        HideFinger();
    }

    public void ShowFinger()
    {
        base.gameObject.SetActive(value: true);
        imageFinger.enabled = true;
    }

    public void HideFinger()
    {
        imageFinger.enabled = false;
        base.gameObject.SetActive(value: false);
    }
}
