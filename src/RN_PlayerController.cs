/*
 * Drives the runner. A follow target moves forward at _forwardSpeed and is slid sideways by mouse
 * drag, while the player damps toward it on both axes and faces it. Hitting an obstacle calls
 * BounceBack, which freezes movement, drops a share of the level's gems and jumps the player back;
 * after landing plus 0.5 s, OnGetUpEnded re-centres the target and ramps speeds back up over 1 s
 * before hits are allowed again. OnFinalStarts halts all this and slows time for a scripted jump,
 * and OnFinalEnds restores normal time.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class RN_PlayerController : MonoBehaviour
{
    [SerializeField] private RN_PlayerModelSwitcher _PlayerModelSwitcher;

    [SerializeField] private float _forwardSpeed;
    [SerializeField] private float _lateralSpeed;
    [SerializeField] private Transform _followTarget;
    [SerializeField] private float _forwardSmoothTime = 1;
    [SerializeField] private float _lateralSmoothTime = 0.25f;
    [SerializeField] private int _bounceBackAmount;
    [SerializeField] private GameObject _gemToDropModel;
    [SerializeField] private float _looseDiamondRadius;
    [SerializeField] private float _diamondLooseRatio = 0.2f;
    [SerializeField] private GameObject _aquamanFX1;
    [SerializeField] private GameObject _aquamanFX2;

    private Vector3 refVelForward;
    private Vector3 refVelLateral;


    private float _currentXMouseposition;
    private float _lastFrameXMousePosition;

    private bool _hasFallen;

    /// <summary>
    /// These are the inspector values captured at Start, used to restore speeds after BounceBack
    /// zeroes them.
    /// </summary>
    float _maxForwardSpeed;
    float _maxLateralSpeed;
    float _maxForwardSmoothAmount;

    Vector3 _startTargetPos;

    /// <summary>
    /// Stays false from a hit until the recovery ramp completes, so a single collision can't cause
    /// repeated bounce-backs.
    /// </summary>
    private bool _canBeHit = true;
    public bool CanBeHit => _canBeHit;
    Vector3 deltaBetweenTarget;

    public static RN_PlayerController Instance;

    private void Awake()
    {
        // The last instance to run Awake becomes the static reference.
        Instance = this;
    }

    public void Restart()
    {
        // Reloads the currently loaded scene by its build index.
        Application.LoadLevel(Application.loadedLevel);
    }

    private void Start()
    {
        // The x and z parts are the player-to-target offset, but y is the target's absolute
        // height. Adding the offset to a position at y 0, as OnGetUpEnded does, therefore restores
        // the target's original height.
        deltaBetweenTarget =
            (_followTarget.position - transform.position).SetY(_followTarget.position.y);
        _maxForwardSpeed = _forwardSpeed;
        _maxLateralSpeed = _lateralSpeed;
        _startTargetPos = _followTarget.localPosition;
        _maxForwardSmoothAmount = _forwardSmoothTime;
    }
    
    float _timer;
    bool _isInFinal = false;

    private void Update()
    {
        
        // During the final, movement and haptics are skipped entirely, leaving the jump tween in
        // control.
        if (_isInFinal)
        {
            return;
        }
        
        if (GameManager.Instance.InGame)
        {
            if (!_hasFallen)
            {
                Move();
                LookAtTarget();
            }

            // Clamping also runs while fallen, keeping the target's x within ±2.4 every in-game
            // frame.
            ClampPosition();
        }

        HandleHaptics();
    }

    private void Move()
    {
        // The target leads. The player follows on z here and on x below through separate
        // SmoothDamps, each with its own velocity and smooth time, so forward catch-up and
        // steering can ease differently.
        _followTarget.position += Vector3.forward * _forwardSpeed * Time.deltaTime;
        transform.position = Vector3.SmoothDamp(transform.position,
            _followTarget.position.SetX(transform.position.x).SetY(transform.position.y),
            ref refVelForward, _forwardSmoothTime);

        // Resetting both readings on press stops the first drag frame from jumping by the distance
        // since the last touch.
        if (Input.GetMouseButtonDown(0))
        {
            _lastFrameXMousePosition = Input.mousePosition.x;
            _currentXMouseposition = Input.mousePosition.x;
        }

        if (Input.GetMouseButton(0))
        {
            _currentXMouseposition = Input.mousePosition.x;
            // Pixel deltas are scaled to a 1080-wide reference so a sweep moves the same on any
            // resolution; for example, on a 540-px-wide screen a 10-px drag counts as 20.
            float pixel = 1080f / Screen.width;

            float amount = (_currentXMouseposition - _lastFrameXMousePosition) * pixel;
            // Only the target shifts here, by the reference pixels × _lateralSpeed × deltaTime;
            // the player catches up through the lateral SmoothDamp.
            _followTarget.transform.position += Vector3.right * amount * _lateralSpeed * Time.deltaTime;

            _lastFrameXMousePosition = _currentXMouseposition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            _currentXMouseposition = 0;
            _lastFrameXMousePosition = 0;
        }

        transform.position = Vector3.SmoothDamp(transform.position,
            _followTarget.transform.position.SetZ(transform.position.z).SetY(transform.position.y),
            ref refVelLateral, _lateralSmoothTime);
    }

    private void ClampPosition()
    {
        Vector3 target = _followTarget.transform.position;
        // Only x is bounded, to -2.4 to 2.4; the player reaches those limits only through damping.
        target.x = Mathf.Clamp(_followTarget.transform.position.x, -2.4f, 2.4f);
        _followTarget.transform.position = target;
    }

    private void LookAtTarget()
    {
        // Replacing the target's height with the player's own makes the player yaw only, never
        // tilt.
        transform.LookAt(_followTarget.transform.position.SetY(transform.position.y));
    }

    public void BounceBack()
    {
        if (!_canBeHit)
        {
            return;
        }

        _canBeHit = false;
        _hasFallen = true;
        // Zeroing both speeds stops the target, and Move is also skipped while _hasFallen is true.
        _forwardSpeed = 0;
        _lateralSpeed = 0;
        // The smooth time is reset to 1 here and tweened back to the saved value during recovery.
        _forwardSmoothTime = 1;
        _aquamanFX1.SetActive(false);
        _aquamanFX2.SetActive(false);

        // Drops a truncated share of this level's currency; for example, 23 gems × 0.2 = 4.6, so 4
        // are dropped.
        LooseDiamonds((int)(CurrencyManager.Instance.CurrencyForThisLevel * _diamondLooseRatio));

        VibrationManager.VibrateHeavy();
        // Jumps _bounceBackAmount units back along z, 1.2 high, over 0.7 s; the get-up runs 0.5 s
        // after landing.
        transform.DOJump(transform.position - Vector3.forward * _bounceBackAmount, 1.2f, 1, 0.7f)
            .OnComplete(() =>
            {
                DOVirtual.DelayedCall(.5f, () => { OnGetUpEnded(); });
            });
    }

    public void OnGetUpEnded()
    {
        _aquamanFX1.SetActive(true);
        _aquamanFX2.SetActive(true);
        // Puts the target back at its original offset from wherever the player landed.
        _followTarget.position = transform.position.SetY(0) + deltaBetweenTarget;
        _hasFallen = false;
        // Both speeds tween linearly from 0 back to their Start values over 1 s; only completion
        // of the smooth-time tween re-enables hits.
        DOTween.To(() => _forwardSpeed, x => _forwardSpeed = x, _maxForwardSpeed, 1).SetEase(Ease.Linear).OnUpdate(
            () =>
            {
            });
        DOTween.To(() => _lateralSpeed, y => _lateralSpeed = y, _maxLateralSpeed, 1).SetEase(Ease.Linear);
        DOTween.To(() => _forwardSmoothTime, z => _forwardSmoothTime = z, _maxForwardSmoothAmount, 1)
            .SetEase(Ease.Linear).OnComplete(() => { _canBeHit = true; });
    }

    public void OnHeroSwitch()
    {
        // Restarts the haptic interval after a hero change.
        _timer = 0;
    }

    void LooseDiamonds(int amount)
    {
        // Each gem spawns at the player and grows to 0.8 scale while jumping for 0.5 s to a spot
        // one unit behind, at y 0.9 with a random x within ±2.5. Trigger pickup stays blocked
        // until it lands.
        for (int i = 0; i < amount; i++)
        {
            Vector3 randomPos =
                (transform.position - Vector3.forward).SetY(0.9f).SetX(UnityEngine.Random.Range(-2.5f, 2.5f));
            Transform diamond = Instantiate(_gemToDropModel, transform.position, Quaternion.identity).transform;
            RN_PickableGem gem = diamond.GetComponent<RN_PickableGem>();
            gem.SetState(false);
            diamond.localScale = Vector3.zero;
            diamond.DOScale(Vector3.one * 0.8f, 0.45f);
            diamond.DOJump(randomPos, 2f, 1, 0.5f).OnComplete(() => { gem.SetState(true); });
        }

        // The currency for the whole batch is removed in a single call.
        CurrencyManager.Instance.RemoveCurrencyThisLevel(amount);
    }


    private void HandleHaptics()
    {
        // The timer accumulates every frame, so with Aquaman a pulse fires roughly every 0.1 s;
        // for other heroes it just keeps growing.
        _timer += Time.deltaTime;

        if (_PlayerModelSwitcher.CurrentHero == SuperHero.Aquaman && _timer > 0.1f)
        {
            MoreMountains.NiceVibrations.MMVibrationManager.TransientHaptic(0.3f,0.6f,false);
            _timer = 0;
        }
    }

    public void OnFinalStarts(Vector3 endPos)
    {
        _isInFinal = true;
        _aquamanFX1.SetActive(false);
        _aquamanFX2.SetActive(false);
        // Time runs at half speed, and the physics step is scaled with it to 0.01 so physics still
        // steps as often per real second.
        Time.timeScale = 0.5f;
        Time.fixedDeltaTime = 0.02f * Time.timeScale;
        // Lands one unit short of endPos at y 0.22, over 3 s of scaled time, which is 6 real
        // seconds at half speed.
        transform.DOJump( (endPos - Vector3.forward).SetY(0.22f), 2.5f, 1, 3).SetEase(Ease.Linear);
    }

    public void OnFinalEnds()
    {
        Time.timeScale = 1f;
        // Restores the default 0.02 s physics step to match timeScale 1.
        Time.fixedDeltaTime = 0.02f;
    }
}
