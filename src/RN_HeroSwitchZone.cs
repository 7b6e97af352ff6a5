/*
 * A trigger volume that asks the model-switcher singleton to change to the configured hero when a
 * Player-tagged collider enters.
 */
using UnityEngine;

public class RN_HeroSwitchZone : MonoBehaviour
{
    [SerializeField] private SuperHero _heroToSwitchTo;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            RN_PlayerModelSwitcher.Instance.SwitchSuperHero(_heroToSwitchTo);
        }
    }
}
