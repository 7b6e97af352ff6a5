/*
 * Runs the tap-to-fill final. When the human player enters the trigger, a timed phase starts in
 * which each tap tweens a gauge up while the gauge drains every frame. When time runs out, the
 * fill level picks a Perfect, Good or Bad result. Another Player-tagged controller arriving first
 * marks the game as lost and is stored as winner, so a later human arrival calls Lose instead.
 * When the scene has an RN_PlayerInteractions, start and end go to it rather than to the game
 * controller's player.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FinalHandler : MonoBehaviour
{
    [SerializeField] private BadGuy _badGuy;
    
    [SerializeField] private float _finalDuration;
    
    [SerializeField] private Image _jaufeFill;
    [SerializeField] private float _fillDecreaseSpeed;
    [SerializeField] private float _fillIncreaseAmountOnTap;
    private float _timer;

    [SerializeField] private float _delayBeforeHideFinalPannel;

    private bool _completed;

    private bool _hasStarted;
    private bool _hasBeenActivated;

    private PerfectState _perfectState;
    public PerfectState PerfectState => _perfectState;

    [SerializeField] private Text _perfectFeedback;
    [SerializeField] private Text _goodFeedback;
    [SerializeField] private Text _badFeedback;

    private PlayerControlleur _winner;
    private bool _IAHasWon;

    [SerializeField] private Transform _endFinalPosition;

    private RN_PlayerInteractions _playerInteractions;

    private void Start()
    {
        _playerInteractions = FindObjectOfType<RN_PlayerInteractions>();
    }

    private void Update()
    {
        // Nothing runs before the human triggers the final or after the result is chosen, so
        // OnTimerComplete fires once.
        if (_completed || !_hasStarted)
        {
            return;
        }


        if (Input.GetMouseButtonDown(0))
        {
            // Each tap tweens toward the current fill plus the tap amount over 0.1 s times
            // timeScale; Image keeps fill within 0 to 1.
            _jaufeFill.DOFillAmount(_jaufeFill.fillAmount + _fillIncreaseAmountOnTap, .1f * Time.timeScale);
            VibrationManager.VibrateLight();
        }

        _timer += Time.deltaTime;

        _jaufeFill.fillAmount -= _fillDecreaseSpeed * Time.deltaTime * Time.timeScale;

        // At timeScale 1, a final duration of 5 ends once 5 s of deltaTime have summed.
        if (_timer >= _finalDuration * Time.timeScale)
        {
            _completed = true;
            OnTimerComplete();
        }
    }

    private void OnTimerComplete()
    {
        // For example, a fill of 0.85 gives Perfect, 0.5 gives Good and 0.3 gives Bad.
        if (_jaufeFill.fillAmount >= .8f)
        {
            _perfectState = PerfectState.Perfect;
            _perfectFeedback.gameObject.SetActive(true);
        }
        else if (_jaufeFill.fillAmount >= .4f)
        {
            _perfectState = PerfectState.Good;
            _goodFeedback.gameObject.SetActive(true);
        }
        else
        {
            _perfectState = PerfectState.Bad;
            _badFeedback.gameObject.SetActive(true);
        }

        // Either the runner interactions or the main player receives the result, and then the
        // final panel is hidden.
        DOVirtual.DelayedCall(0f, () =>
        {
            if (_playerInteractions)
            {
                _playerInteractions.OnFinalEnds();
            }
            else
            {
                GameControlleur.Instance.player.SetPerfectState(_perfectState);
            }
            UIController.Instance.HidePanel(UIPanelName.FINAL);
        });
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !_hasBeenActivated &&
            other.GetComponent<PlayerControlleur>() == GameControlleur.Instance.player)
        {
            // If another controller got here first, the human's arrival ends the game as a loss
            // with that controller as winner.
            if (GameControlleur.Instance.HasLost)
            {
                GameControlleur.Instance.Lose(_winner);
                return;
            }

            _hasBeenActivated = true;
            _hasStarted = true;
            // A runner scene's player takes the final through its interactions, jumping to the end.
            if (_playerInteractions)
            {
                _playerInteractions.OnFinalStarts(_endFinalPosition.position);
                return;
            }
            GameControlleur.Instance.player.OnFinalStarts(_badGuy.transform);
            GameControlleur.Instance.DisableIA();
            UIController.Instance.ShowPanelInstantly(UIPanelName.FINAL);
            
            
        }
        else if (other.CompareTag("Player"))
        {
            // The first such collider is stored as winner and the game is marked lost; each one
            // that arrives is told to End.
            if (!_IAHasWon)
            {
                _IAHasWon = true;
                _winner = other.GetComponent<PlayerControlleur>();
                GameControlleur.Instance.SetLoose();
            }

            other.GetComponent<PlayerControlleur>().End();
        }
    }
}
