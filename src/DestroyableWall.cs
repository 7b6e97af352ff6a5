/*
 * Models a breakable wall gated by upgrades: it stays locked while its currency multiplier is
 * above UpgradeManager's current wall multiplier. UpdateDisplay recomputes the lock at Start and
 * on every wall upgrade event, swapping between the locked model and the normal renderer and text.
 * A BadGuy entering an unlocked wall applies the multiplier, plays effects, swaps in the destroyed
 * model and can move the player camera.
 */
using UnityEngine;

public class DestroyableWall : MonoBehaviour
{
    [SerializeField] private GameObject _text;
    [SerializeField] private ParticleSystem _onHitFX;
    [SerializeField] private GameObject _destroyedModel;
    [SerializeField] private bool _triggerCamLast;

    [SerializeField] private GameObject _lockedWall;

    [SerializeField] private float _currencyMultiplicator;
    public bool isLocked = true;
    
    private void OnEnable()
    {
        UpgradeManager.OnWallUpgradeEvent += UpdateDisplay;
    }

    private void OnDisable()
    {
        UpgradeManager.OnWallUpgradeEvent -= UpdateDisplay;
    }

    private void Start()
    {
        _destroyedModel.SetActive(false);
        UpdateDisplay();
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("BadGuy")&& !isLocked)
        {
            
            
            // The multiplier is cast to int, so 2.5 is applied as 2.
            CurrencyManager.Instance.SetMultiplicator((int) _currencyMultiplicator);

            _onHitFX.Play();
            _text.SetActive(false);
            _destroyedModel.SetActive(true);
            // Unparenting keeps the destroyed model from following this wall's transform.
            _destroyedModel.transform.parent = null;
            GetComponent<Renderer>().enabled = false;
            VibrationManager.VibrateHeavy();

            if (_triggerCamLast)
            {
                GameControlleur.Instance.player.SetCamLast();
            }
        }
        else
        {
            // Any other entry, including a BadGuy on a locked wall, only vibrates.
            VibrationManager.VibrateHeavy();
        }
    }

    private void UpdateDisplay()
    {
        // With a multiplier of 3, a current wall multiplier of 2 keeps the wall locked and 3
        // unlocks it.
        isLocked = _currencyMultiplicator > UpgradeManager.Instance.CurrentWallMult;

        if (isLocked)
        {
            _lockedWall.SetActive(true);
            GetComponent<Renderer>().enabled = false;
            _text.SetActive(false);
        }
        else
        {
            _lockedWall.SetActive(false);
            GetComponent<Renderer>().enabled = true;
            _text.SetActive(true);
        }
    }
}
