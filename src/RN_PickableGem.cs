/*
 * A collectable gem. Touching it as the Player, or on bonus levels just coming within 10 units,
 * hides its renderer, plays the pickup effect, vibrates, credits one currency at its position and
 * turns off its collider. _isEnabled gates only the trigger path, so a gem that is still being
 * dropped can't be touched up.
 */
using DG.Tweening;
using UnityEngine;

public class RN_PickableGem : MonoBehaviour
{
    [SerializeField] private ParticleSystem _onPickupFX;
    [SerializeField] private Renderer _renderer;
    private bool _isEnabled = true;

    private void Start()
    {
        
    }

    private bool ismoving = false;

    private void Update()
    {
        // On bonus levels gems are pulled in by distance rather than contact; ismoving makes the
        // pull start only once.
        if (MonoBehaviourSingleton<LevelManager>.Instance.isBonusLevel)
        {
            if (!ismoving && Vector3.Distance(transform.position,
                    MonoBehaviourSingleton<GameControlleur>.Instance.player.transform.position) <= 10)
            {
                ismoving = true;
            transform.parent = MonoBehaviourSingleton<GameControlleur>.Instance.player.transform;
                // Once parented to the player, the gem slides to the player's origin in 0.2 s
                // while shrinking to zero, and Pickup runs when the move completes.
                transform.DOLocalMove(Vector3.zero, .2f).OnComplete((() => { Pickup(); }));
                
                transform.DOScale(Vector3.zero, .2f);
                transform.DOLookAt(MonoBehaviourSingleton<GameControlleur>.Instance.player.transform.position, .2f);
            }
        }
       
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && _isEnabled)
        {
            Pickup();
        }
    }

    public void Pickup()
    {
        VibrationManager.VibrateMedium();
        _renderer.enabled = false;
        _onPickupFX.Play();
        CurrencyManager.Instance.AddCurrencyForThisLevel(1, transform.position);
        GetComponent<Collider>().enabled = false;
    }

    /// <summary>
    /// Droppers call this with false while the gem jumps out and with true when it lands.
    /// </summary>
    public void SetState(bool enabled)
    {
        _isEnabled = enabled;
    }

   
}
