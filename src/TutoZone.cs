/*
 * Shows a one-time tutorial hint when the non-IA player first enters this trigger, and saves that
 * it was shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutoZone : MonoBehaviour
{
    public Image _blackImage;

    public TutoFingers tutoFingers;

    public string textTutoToShow;

    public SuperHero superHeroTuto;

    private void OnTriggerEnter(Collider other)
    {
        // The key comes from the GameObject's name, so each zone is remembered separately and
        // renaming a zone resets it.
        string key = base.gameObject.name + "_tuto";
        if (PlayerPrefs.GetInt(key, 0) == 0 && other.GetComponent<PlayerControlleur>() && !other.GetComponent<PlayerControlleur>().isIA)
        {
            // Returns without saving the key, so the hint can still appear on a later entry made
            // with a different hero.
            if (other.GetComponent<PlayerControlleur>().currentSuperHero == superHeroTuto)
            {
                return;
            }
            tutoFingers.ShowFinger();
            GameControlleur.Instance.SetTuto(superHeroTuto);
            PlayerPrefs.SetInt(key, 1);
        }
    }
}
