/*
 * Marks a perfect zone for the human player only. Entering turns perfect mode on with this zone's
 * hero to switch to, and leaving turns it off with None. Other controllers are ignored.
 */
using UnityEngine;

public class PerfectZone : MonoBehaviour
{
    [SerializeField] private SuperHero _superHeroToSwitchTo;
    private void OnTriggerEnter(Collider other)
    {
        PlayerControlleur player = other.GetComponent<PlayerControlleur>();
        if (player && player == GameControlleur.Instance.player)
        {
            player.SetPerfect(true, _superHeroToSwitchTo);
        }
        
    }
    
    private void OnTriggerExit(Collider other)
    {
        PlayerControlleur player = other.GetComponent<PlayerControlleur>();
        if (player && player == GameControlleur.Instance.player)
        {
            player.SetPerfect(false,SuperHero.None);
        }
        
    }
}
