/*
 * Exit confirmation: confirming quits the application, cancelling hides this panel.
 */
using UnityEngine;

public class ExitPanel : MonoBehaviour
{
    public void SureClick()
    {
        Application.Quit();
    }

    public void CancleClick()
    {
        gameObject.SetActive(false);
    }
}
