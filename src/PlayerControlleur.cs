/*
 * Moves one runner character through a level, as either the player or, when isIA is true, a
 * computer-controlled rival. Each physics step, SetupSpeed probes the surroundings with rays in a
 * fixed priority order: building ahead, tunnel, enemy, wall, building roof, ground with water,
 * water, ground, air. It then sets the state flags and chooses speedToUse from currentSuperHero,
 * and FixedUpdate moves the Rigidbody up or forward by that speed. Each frame, Update copies the
 * flags into every animator in allAnimator through ResetAnim, plays effects and runs out the timed
 * buff states. ChangeSuperHero swaps the visible model, and IAChangeHero calls it at random when a
 * rival's speed is poor. OnFinalStarts, End and SetCamLast run the ending by rewriting camera
 * priorities, slowing time and jumping onto the BadGuy.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using EPOOutline;
using Lean.Touch;
using MoreMountains.NiceVibrations;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.Serialization;
using Cinemachine;

/// <summary>
/// One instance drives one runner. The state flags such as isRunning, isSwimming and isClimbing are
/// public fields, so other components can read or overwrite them between the writes made here.
/// </summary>
public class PlayerControlleur : MonoBehaviour
{
    /// <summary>
    /// Prefab that SpawnGems instantiates five times. It must carry a Collider and an
    /// RN_PickableGem component, because SpawnGems fetches both with GetComponent.
    /// </summary>
    public GameObject _gemModel;
    /// <summary>
    /// Shown when the character is over neither ground nor water and is not Superman. It is hidden
    /// again as soon as ground is found.
    /// </summary>
    public GameObject _baloon;
    /// <summary>
    /// Supplies the reference heights (_groundHeight, _waterHeight, _aquamanHeight) that the Y of
    /// the character or of targetMovement is snapped to.
    /// </summary>
    public Follower _follower;
    /// <summary>
    /// Bobbed up and down for the player from Start, and hidden when the final starts.
    /// </summary>
    public Transform _playerHelper;
    /// <summary>
    /// Set through SetPerfectState. In OnFinalStarts it chooses the camera after the final jump and
    /// is passed to BadGuy.OnHitByPlayer.
    /// </summary>
    private PerfectState _state;
    private BadGuy _badGuy;
    /// <summary>
    /// Scaled up to one and back to zero by ChangeSuperHero when the perfect hero is picked.
    /// </summary>
    public GameObject _perfectFeedback;
    /// <summary>
    /// Cinemachine makes the virtual camera with the highest Priority live, so OnFinalStarts and
    /// SetCamLast change the view only by rewriting these priorities.
    /// </summary>
    public CinemachineVirtualCamera _finalCam;
    public CinemachineVirtualCamera _finalCamWallBreak;
    public CinemachineVirtualCamera _normalCam;
    public CinemachineVirtualCamera _camLast;
    /// <summary>
    /// Real seconds the final jump should take. OnFinalStarts multiplies it by the halved time
    /// scale: 2 × 0.5 gives 1 s of game time, which at half speed lasts 2 real seconds.
    /// </summary>
    public float _finalTravelTime;
    public Transform _hammer;
    /// <summary>
    /// Water splash object. Only the Aquaman swim branch turns it on, and several other transitions
    /// turn it off.
    /// </summary>
    public GameObject _splash;
    /// <summary>
    /// Holds the most recent DOJump tween started by Jump or OnFinalStarts. Each call replaces the
    /// reference with a new tween.
    /// </summary>
    Tween jumpTween;
    /// <summary>
    /// Its update method is switched to LateUpdate around jumps and back to FixedUpdate when the
    /// player lands.
    /// </summary>
    public CinemachineBrain brain;
    /// <summary>
    /// When true, the character skips haptics, the outline and heroChange events, reacts only to
    /// the vertigo buff, and picks heroes itself through IAChangeHero.
    /// </summary>
    public bool isIA;
    /// <summary>
    /// Seconds IAChangeHero has spent finding the speed poor. It resets to 0 only when a random
    /// switch happens.
    /// </summary>
    private float tmp_delayBetweenChange;

    private void Start()
    {
        // Only the player's helper bobs: it moves 0.3 units down and back every 0.4 s, forever,
        // because -1 loops with Yoyo keeps reversing it.
        if (!isIA)
        {
            _playerHelper.DOLocalMoveY(_playerHelper.localPosition.y - 0.3F, 0.4F).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InQuad);
        }

        // Three animators per hero, one plain and two skins, 21 in total. Every animator-wide call
        // in this class loops over allAnimator, so an animator not added here never receives
        // state.
        allAnimator.Add(animatorFlashVanilla);
        allAnimator.Add(animatorFlashSkin1);
        allAnimator.Add(animatorFlashSkin2);

        allAnimator.Add(animatorAquamanVanilla);
        allAnimator.Add(animatorAquamanSkin1);
        allAnimator.Add(animatorAquamanSkin2);

        allAnimator.Add(animatorSpidermanVanilla);
        allAnimator.Add(animatorSpidermanSkin1);
        allAnimator.Add(animatorSpidermanSkin2);

        allAnimator.Add(animatorSupermanVanilla);
        allAnimator.Add(animatorSupermanSkin1);
        allAnimator.Add(animatorSupermanSkin2);

        allAnimator.Add(animatorHulkVanilla);
        allAnimator.Add(animatorHulkSkin1);
        allAnimator.Add(animatorHulkSkin2);

        allAnimator.Add(animatorAntManVanilla);
        allAnimator.Add(animatorAntManSkin1);
        allAnimator.Add(animatorAntManSkin2);

        allAnimator.Add(animatorInvisibleWomenVanilla);
        allAnimator.Add(animatorInvisibleWomenSkin1);
        allAnimator.Add(animatorInvisibleWomenSkin2);


        // The inspector water probe offset is saved here, because the water branch of SetupSpeed
        // sets it to 0 and the ground branch restores it from this copy.
        speedToUse = speedRunning;
        originalSensRaycastWater = sensRaycastWater;
        // The first entry of superHerosAvailable is the starting hero, so the list must not be
        // empty or the indexer throws. Passing false suppresses the smoke and haptic for this
        // first switch.
        currentSuperHero = superHerosAvailable[0];
        ChangeSuperHero(currentSuperHero, false);

        if (!isIA)
        {
            // The player's outline stays off until a tunnel is entered as Antman.
            outlinable.enabled = false;
        }

        // Both buff effects start hidden. The SpeedUp and Vertigo setters show them again.
        speedupFx?.SetActive(false);
        vertigoFx.SetActive(false);
        // Buff events reach SetBuff through this subscription. OnDestroy removes the same handler,
        // so a destroyed character is not called back.
        BuffManager.instance.useBuff += SetBuff;
    }

    private void OnDestroy()
    {
        BuffManager.instance.useBuff -= SetBuff;
    }


    /// <summary>
    /// Hero that currently counts as perfect. SetPerfect changes it only when its state argument is
    /// true, and None means none has been set.
    /// </summary>
    private SuperHero _perfectSuperHero = SuperHero.None;
    /// <summary>
    /// Seconds of poor speed a rival tolerates before IAChangeHero picks another hero.
    /// </summary>
    public float delayBetweenChange = 1f;
    /// <summary>
    /// The setter also toggles speedupFx. While it is true, FixedUpdate multiplies the player's
    /// speed by 1.2. Within this class it is set only by SetBuff, and only to true.
    /// </summary>
    public bool SpeedUp
    {
        get => _speedUp;
        set
        {
            _speedUp = value;
            speedupFx.SetActive(_speedUp);
        }
    }

    /// <summary>
    /// The setter also toggles vertigoFx. For rivals, Update clears it after 5 seconds.
    /// </summary>
    public bool Vertigo
    {
        get => _vertigo;
        set
        {
            _vertigo = value;
            vertigoFx.SetActive(_vertigo);
        }
    }

    /// <summary>
    /// While true, SetPerfect switches to the perfect hero at once. For the player, Update turns it
    /// off after 5 seconds.
    /// </summary>
    public bool AutoChange
    {
        get => _autoChange;
        set
        {
            _autoChange = value;
        }
    }
    /// <summary>
    /// Routes buff events by character kind. Rivals react only to vertigo, and the player only to
    /// speedUp and autoChange. If no perfect hero has been set yet, ChangeSuperHero(None) leaves
    /// the model unchanged.
    /// </summary>
    private void SetBuff(buffType buff)
    {
        if (isIA)
        {
            switch (buff)
            {
                case buffType.speedUp:
                    break;
                case buffType.autoChange:
                    break;
                case buffType.vertigo:
                    Vertigo = true;
                    break;
            }
        }
        else
        {
            switch (buff)
            {
                case buffType.speedUp:
                    SpeedUp = true;
                    break;
                case buffType.autoChange:
                    AutoChange = true;
                    ChangeSuperHero(_perfectSuperHero);
                    break;
            }
        }
    }
    private void Update()
    {
        // After End, every frame zeroes speed and clears run and climb before ResetAnim, so the
        // animators leave those states. Nothing below runs after that.
        if (_hasEnded)
        {
            speedToUse = 0;
            isRunning = false;
            isClimbing = false;
            ResetAnim();
            return;
        }

        if (!isIA && AutoChange)
        {
            // The timer is 0 only on the first frame of a fresh window, so this message is logged
            // once per activation.
            if (_autoChangeTimer == 0)
            {
                Debug.LogError("开始自动切换");
            }

            // The elapsed seconds are reported every frame, and exactly 5 is reported on the
            // closing frame. At 60 fps the window lasts about 300 frames.
            _autoChangeTimer += Time.deltaTime;
            autoTimeChange?.Invoke(_autoChangeTimer);
            if (_autoChangeTimer >= 5)
            {
                AutoChange = false;
                Debug.LogError("关闭自动切换");
                autoTimeChange?.Invoke(5);
                _autoChangeTimer = 0;
            }
        }

        if (isIA)
        {
            // A winning rival re-enables its object and forces the dance pose on every animator
            // each frame. It skips everything below, and FixedUpdate also holds its speed at 0.
            if (_IAHasWon)
            {
                gameObject.SetActive(true);
                foreach (var animator in allAnimator)
                {
                    _splash.SetActive(false);
                    flashRunFX.gameObject.SetActive(false);
                    animator.SetBool("IsRunning", false);
                    animator.SetBool("Dance", true);
                    animator.SetBool("vertigo", false);
                }
                speedToUse = 0;

                return;
            }

            if (_vertigo)
            {
                // The timer is 0 only on the first vertigo frame, so the vertigo bool is written
                // once. The return below skips ResetAnim, so the pose stays, and FixedUpdate does
                // not move the rival meanwhile.
                if (_vertigoTimer == 0)
                {
                    foreach (var animator in allAnimator)
                    {
                        animator.SetBool("vertigo",true);
                    }
                }
                _vertigoTimer += Time.deltaTime;
                // After 5 seconds vertigo clears and ResetAnim writes vertigo false together with
                // the current movement flags.
                if (_vertigoTimer >= 5)
                {
                    Vertigo = false;
                    ResetAnim();
                    _vertigoTimer = 0;
                }
                return;
            }
        }

        // Skipped during the final, so the animator values OnFinalStarts wrote are not rewritten
        // from the movement flags every frame.
        if (!_isInFinal)
        {
            ResetAnim();
            ManageFX();
        }

        // The Up Arrow key forces Baloon on the active animators. Outside the final, the ResetAnim
        // call on the next frame writes InBaloon back, so the pose lasts one frame unless InBaloon
        // is true.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            foreach (var animator in allAnimator)
            {
                if (animator.isActiveAndEnabled)
                {
                    animator.SetBool("Baloon", true);
                }
            }
        }
    }

    /// <summary>
    /// A false state keeps the old _perfectSuperHero but turns off the gem reward in
    /// ChangeSuperHero. With AutoChange on, the switch still happens, to whatever hero was stored
    /// last.
    /// </summary>
    public void SetPerfect(bool state, SuperHero SuperheroToSwitchTo)
    {
        _perfect = state;
        if (_perfect)
            _perfectSuperHero = SuperheroToSwitchTo;
        
        if (AutoChange)
        {
            ChangeSuperHero(_perfectSuperHero);
        }
    }

    /// <summary>
    /// Each of the five gems jumps out from the character and homes back onto it, and Pickup is
    /// called when it arrives.
    /// </summary>
    public void SpawnGems()
    {
        for (int i = 0; i < 5; i++)
        {
            // Parenting the gem to the character lets the later local move follow the character
            // while it runs.
            Transform gem = Instantiate(_gemModel, transform.position,Quaternion.identity,transform).transform;
            gem.localPosition = Vector3.zero;
            gem.localScale = Vector3.one * 0.5f;
            // The world target is 10 up, 3 back along world Z, and up to 4.5 units sideways, since
            // the random point has its Y flattened. It is reached in one 0.18 s hop of height 1.
            gem.DOJump(transform.position + Vector3.up*10 + -Vector3.forward * 3f+ UnityEngine.Random.insideUnitSphere.SetY(0) * 4.5f , 1, 1, 0.18f).OnComplete(() =>
            {
                // The collider turns on only after the hop lands, so the gem cannot be touched
                // while it flies out.
                gem.GetComponent<Collider>().enabled = true;
                DOVirtual.DelayedCall(0.08f, () =>
                {
                    gem.DOLookAt(transform.position, 0.2f);
                    // The local target (0, 0.75, 0) sits just above the character's pivot. The
                    // InBack ease pulls back briefly before the gem flies in.
                    gem.DOLocalMove(Vector3.up * .75f, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
                    {
                        gem.GetComponent<RN_PickableGem>().Pickup();
                    });
                });
            });
        }
    }

    /// <summary>
    /// Only sets the flag. Update and FixedUpdate react to it from their next call.
    /// </summary>
    public void End()
    {
        _hasEnded = true;
    }

    public void OnFinalStarts(Transform endPosition)
    {
        _playerHelper.gameObject.SetActive(false);
        GameControlleur.Instance.DisableIas();
        _splash.SetActive(false);
        speedToUse = 0;
        // This flag makes SetupSpeed return speed 0 and stops Update from calling ResetAnim, so
        // the values set in the loop below persist.
        _isInFinal = true;
        foreach (var animator in allAnimator)
        {
            animator.SetBool("Run", false);
            animator.SetBool("Swim", false);
            animator.SetBool("Climb", false);
            animator.SetBool("Dance", false);
            animator.SetBool("Lose", false);
            animator.SetBool("OnBuilding", false);
            animator.SetBool("Attack", false);
            animator.SetBool("Blocked", false);
            animator.SetBool("Detected", false);
            animator.SetBool("Final", true);
            animator.SetBool("vertigo", false);
        }
        // Only _finalCam keeps a non-zero priority, so it becomes the live camera for the jump.
        _normalCam.Priority = 0;
        _finalCamWallBreak.Priority = 0;
        _finalCam.Priority = 1;
        brain.m_UpdateMethod = CinemachineBrain.UpdateMethod.LateUpdate;
        // Game time runs at half speed. Setting fixedDeltaTime to 0.01 game seconds, which equals
        // 0.02 real seconds, keeps physics at 50 steps per real second.
        Time.timeScale = 0.5f;
        Time.fixedDeltaTime = 0.02f * Time.timeScale;
        // One linear jump, 10 units high, to endPosition at the character's current height and 15
        // units back along world Z. The duration is explained at _finalTravelTime.
        jumpTween = transform.DOJump(endPosition.position.SetY(transform.position.y)-Vector3.forward*15f,10,1,_finalTravelTime*(Time.timeScale)).SetEase(Ease.Linear).OnComplete((() =>
        {
            brain.m_UpdateMethod = CinemachineBrain.UpdateMethod.LateUpdate;
            // On landing, normal time and the default-sized physics step are restored.
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            // Only Perfect or Good hands the view to the wall-break camera aimed at endPosition.
            // Other states keep _finalCam.
            if (_state == PerfectState.Perfect || _state == PerfectState.Good)
            {
                _finalCamWallBreak.m_Follow = endPosition;
                _finalCamWallBreak.m_LookAt = endPosition;
                _finalCam.Priority = 0;
                _finalCamWallBreak.Priority = 1;
            }

            // endPosition must carry a BadGuy component. Otherwise GetComponent returns null and
            // this call throws.
            endPosition.GetComponent<BadGuy>().OnHitByPlayer(_state);
        }));
    }

    void FixedUpdate()
    { 
        // Nothing moves after End.
        if (_hasEnded)
        {
            return;
        }
        if (isIA)
        {
            if (!_hasEnded && _IAHasWon)
            {
                speedToUse = 0;
                return;
            }

            if (_vertigo)
            {
                return;
            }
        }
        // Movement runs only while GameControlleur reports the game started and neither won nor
        // lost.
        if (!GameControlleur.Instance.win && !GameControlleur.Instance.lose && GameControlleur.Instance.gameStart)
        {
            // SetupSpeed assigns a fresh base speed in most of its branches. Example: speedRunning
            // 10, a total upgrade of 3 and SpeedUp give (10 + 0.3) × 1.2 = 12.36.
            SetupSpeed();
            if (!isIA)
            {
                speedToUse = (speedToUse + 0.1f * UpgradeManager.Instance.GetTotalUpgrade()) * (_speedUp ? 1.2f : 1);
            }
            // Returns at once for the player.
            IAChangeHero();
            // Climbing moves straight up in world space. Any other motion goes along
            // transform.forward, and only when one of the four listed flags is set. Inside
            // FixedUpdate Time.deltaTime equals the fixed step, so speed 10 with a 0.02 s step
            // moves 0.2 units.
            if (CheckBuilding())
            {
                 _rb.MovePosition(transform.position + Vector3.up * Time.deltaTime * speedToUse);
            }
            else if (isRunning || isSwimming || isDetectByEnnemy || InBaloon)
            {
                 _rb.MovePosition(transform.position + transform.forward * Time.deltaTime * speedToUse);
            }
        }
    }

    /// <summary>
    /// Starts the run particles when running and not already playing, and stops and clears them
    /// whenever not running, so no trail is left.
    /// </summary>
    void ManageFX()
    {
        if (isRunning && !flashRunFX.isPlaying)
        {
            flashRunFX.Play();
        }
        if (!isRunning)
        {
            flashRunFX.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }

    /// <summary>
    /// Stored only; OnFinalStarts reads it when the final jump lands.
    /// </summary>
    public void SetPerfectState(PerfectState state)
    {
        _state = state;
    }

    public Rigidbody _rb;
    /// <summary>
    /// Units per second chosen by SetupSpeed each physics step. Update and FixedUpdate also zero it
    /// in end and win states.
    /// </summary>
    public float speedToUse;
    public float speedRunning;
    /// <summary>
    /// Base speeds per situation. Some SetupSpeed branches use fixed literals instead: 12 on
    /// building roofs, 8 on ground, and 2 in the balloon.
    /// </summary>
    public float speedRunningTunnel;
    public float speedSwiming;
    public float speedCliming;
    public float speedFlying;
    public float speedDetectionByEnnemy;
    /// <summary>
    /// Threshold in IAChangeHero: a speed at or below it counts as the wrong hero.
    /// </summary>
    public float speedWrongHero;
    private bool _isInFinal;
    /// <summary>
    /// Written by SetupSpeed, and some by Jump and the update methods. ResetAnim copies them into
    /// the animators and FixedUpdate reads them to decide whether to move.
    /// </summary>
    public bool isRunning;
    public bool InBaloon;
    public bool isSwimming;
    public bool isClimbing;
    public bool isJumping;
    public bool isDancing;
    public bool isAngry;
    public bool isOnABuilding;
    public bool isWallForward;
    public bool isAttacking;
    public bool isBlocked;
    public bool isDetectByEnnemy;
    /// <summary>
    /// Copy of sensRaycastWater taken in Start, restored when ground is found again.
    /// </summary>
    int originalSensRaycastWater;
    private bool _hasEnded;
    /// <summary>
    /// Car component on the wall last hit by CheckWall, or null. Every CheckWall call overwrites
    /// it, and the Hulk attack consumes it.
    /// </summary>
    private Car car;
    public bool _IAHasWon;
    /// <summary>
    /// Its Y is snapped to the water, Aquaman or ground height in the water branches of SetupSpeed.
    /// </summary>
    public Transform targetMovement;
    /// <summary>
    /// distanceDetectionBuilding is also the ray length for the enemy and tunnel probes.
    /// distanceDetectionGround sets the building-roof and ending rays, and is only a debug line
    /// length in CheckGround.
    /// </summary>
    public float distanceDetectionBuilding;
    public float distanceDetectionWall;
    public float distanceDetectionGround;
    public float distanceDetectionWater;
    /// <summary>
    /// Enabled only while the player is in a tunnel as Antman.
    /// </summary>
    public Outlinable outlinable;
    /// <summary>
    /// Each probe hits only colliders on its own mask.
    /// </summary>
    public LayerMask layerBuilding;
    public LayerMask layerGround;
    public LayerMask layerWater;
    public LayerMask layerOnlyWater;
    public LayerMask layerWall;
    public LayerMask layerTunel;
    public LayerMask layerEnnemy;
    public LayerMask layerEnding;
    private bool _perfect;

    /// <summary>
    /// Three animators per hero. Start collects all of them into allAnimator in this order.
    /// </summary>
    public Animator animatorFlashVanilla;
    public Animator animatorFlashSkin1;
    public Animator animatorFlashSkin2;
    public Animator animatorAquamanVanilla;
    public Animator animatorAquamanSkin1;
    public Animator animatorAquamanSkin2;
    public Animator animatorSpidermanVanilla;
    public Animator animatorSpidermanSkin1;
    public Animator animatorSpidermanSkin2;
    public Animator animatorSupermanVanilla;
    public Animator animatorSupermanSkin1;
    public Animator animatorSupermanSkin2;
    public Animator animatorHulkVanilla;
    public Animator animatorHulkSkin1;
    public Animator animatorHulkSkin2;
    public Animator animatorAntManVanilla;
    public Animator animatorAntManSkin1;
    public Animator animatorAntManSkin2;
    public Animator animatorInvisibleWomenVanilla;
    public Animator animatorInvisibleWomenSkin1;
    public Animator animatorInvisibleWomenSkin2;
    public Animator baseAnimator;
    public GameObject flashModel;
    public GameObject aquamanModel;
    public GameObject spidermanModel;
    public GameObject supermanModel;
    public GameObject hulkModel;
    public GameObject antmanModel;
    public GameObject invisibleWomenModel;
    public ParticleSystem flashRunFX;
    public ParticleSystem aquamanSwimFX;
    /// <summary>
    /// Seconds between Aquaman swim effect spawns, counted in physics time.
    /// </summary>
    public float delayFXaquaman;
    private float tmp_delayaquaman;
    public ParticleSystem tranformationFX;
    public ParticleSystem winFX;
    /// <summary>
    /// Seconds between the player's running haptic pulses as Flash.
    /// </summary>
    public float durationBetweenRunHaptics;
    private float tmpDurationBetweenRunHaptics;
    public CinemachineVirtualCamera cameraNormal;
    public CinemachineVirtualCamera cameraZoom;

    /// <summary>
    /// Probes run in a fixed priority and the first match returns, so a building ahead wins over
    /// water below, for example. Each check casts a new ray, and the wall, water and ground checks
    /// can run more than once in one call.
    /// </summary>
    public void SetupSpeed()
    {
        if (_isInFinal)
        {
            speedToUse = 0;
            return;
        }
        if (CheckBuilding())
        {
            isClimbing = true;
            isRunning = false;
            isSwimming = false;
            isOnABuilding = false;
            isWallForward = false;
            isAttacking = false;
            isBlocked = false;
            isDetectByEnnemy = false;
            _splash.SetActive(false);

            // Flash climbs at full speedCliming with the climb animation at 1.5×. Any other hero
            // climbs at a fifth of that speed, for example 10 → 2, with the animation at 0.55×.
            if (currentSuperHero == SuperHero.Flash)
            {
                speedToUse = speedCliming;
                SetClimbSpeed(1.5f);
                return;
            }

            SetClimbSpeed(0.55f);
            speedToUse = speedCliming * 0.2f;

            return;
        }
        isClimbing = false;
        // A ceiling overhead counts as a tunnel and sets isBlocked. Only Antman passes, at
        // speedRunningTunnel, with the player's outline shown; every other hero stops at 0.
        if (CheckTunnel())
        {
            isClimbing = false;
            isRunning = false;
            isSwimming = false;
            isOnABuilding = false;
            isWallForward = false;
            isAttacking = false;
            isBlocked = true;
            isDetectByEnnemy = false;
            print("Tunnel Forward");
            if (currentSuperHero == SuperHero.Antman)
            {
                isRunning = true;
                speedToUse = speedRunningTunnel;
                if (!isIA)
                {
                    outlinable.enabled = true;
                }
                print("Cam Prio");
            }
            else
            {
                print("Cancel");
                speedToUse = 0;
            }
            
            return;
        }

        // The outline is cleared on every call that gets past the tunnel check.
        if (!isIA)
        {
            outlinable.enabled = false;
        }
        // An enemy overhead stops every hero except InvisibleWomen. She keeps moving at
        // speedDetectionByEnnemy with her rotation reset to identity.
        if (CheckEnnemy())
        {
            isClimbing = false;
            isRunning = false;
            isSwimming = false;
            isOnABuilding = false;
            isWallForward = false;
            isAttacking = false;
            isBlocked = false;
            isDetectByEnnemy = true;
            print("Detect by ennemy");

            if (currentSuperHero == SuperHero.InvisibleWomen)
            {
                speedToUse = speedDetectionByEnnemy;
                transform.rotation = Quaternion.identity;
                SetDisctretionSpeed(1);
                return;
            }
            // isRunning has just become false, so calling ManageFX here stops the run trail at
            // once.
            ManageFX();

            SetDisctretionSpeed(0.1f);
            speedToUse = 0;
            return;
        }
        // Hulk facing a Car, with no attack pending, marks attacking and calls car.OnHit 0.2 s
        // later. It then clears car and AttackTween so the next wall can be attacked. A non-null
        // AttackTween blocks re-entry during the delay, and this branch keeps the previous
        // speedToUse.
        if (CheckWall())
        {
            isClimbing = false;
            isSwimming = false;
            isOnABuilding = false;
            isWallForward = true;
            isBlocked = false;
            isDetectByEnnemy = false;
            if (currentSuperHero == SuperHero.Hulk && car != null && AttackTween == null)
            {
                isAttacking = true;
                AttackTween = DOVirtual.DelayedCall(0.2f, () => { car.OnHit(); }).OnComplete(() =>
                {
                    if (!isIA)
                    {
                        VibrationManager.VibrateHeavy();
                    }
                    car = null;
                    AttackTween = null;
                });
                return;
            }
            // Every hero other than an attacking Hulk stops at speed 0 against the wall.
            isRunning = true;
            speedToUse = 0;
            isRunning = false;
            return;
        }

        // A ray from 3 up and 2 ahead, cast down onto the building layer, finds a roof. Flash runs
        // at speedRunning and every other hero at 12.
        if (CheckBuildingGround())
        {
            isRunning = true;
            isSwimming = false;
            isClimbing = false;
            isOnABuilding = true;
            isWallForward = false;
            isAttacking = false;
            isBlocked = false;
            isDetectByEnnemy = false;
            if (currentSuperHero == SuperHero.Flash)
            {
                speedToUse = speedRunning;
            }
            else
            {
                speedToUse = 12; //slow building speed      
            }
            return;
        }

        // Ground and water found together mark the edge of water. Aquaman swims at full speed, and
        // other non-Superman heroes swim at half. The Superman branch sets only speed and
        // isRunning, leaving the other flags as they were.
        if (CheckGround() && CheckWater())
        {
            if (currentSuperHero == SuperHero.Aquaman)
            {
                targetMovement.position = targetMovement.position.SetY(_follower._aquamanHeight.position.y);

                speedToUse = speedSwiming;
                isSwimming = true;
                isRunning = false;
                isClimbing = false;
                isOnABuilding = false;
                isWallForward = false;
                isBlocked = false;
                isDetectByEnnemy = false;
            }
            else if(currentSuperHero == SuperHero.Superman)
            {
                speedToUse = speedFlying;
                isRunning = true;
            }
            else
            {
                targetMovement.position = targetMovement.position.SetY(_follower._waterHeight.position.y);

                speedToUse = speedSwiming * 0.5f;
                isSwimming = true;
                isRunning = false;
                isClimbing = false;
                isOnABuilding = false;
                isWallForward = false;
                isBlocked = false;
                isDetectByEnnemy = false;
            }
            return;
        }
        // Water alone snaps the character's own Y to the water or Aquaman height.
        if (CheckWater())
        {
            isSwimming = true;
            isRunning = false;
            isClimbing = false;
            isOnABuilding = false;
            isWallForward = false;
            isBlocked = false;
            isDetectByEnnemy = false;
            if (currentSuperHero == SuperHero.Aquaman)
            {
                transform.position = transform.position.SetY(_follower._aquamanHeight.position.y);
            }
            else
            {
                transform.position = transform.position.SetY(_follower._waterHeight.position.y);
            }
           
            // Zeroing the offset moves the water probe from ahead of the character to directly
            // under it, until the ground branch restores the saved offset.
            sensRaycastWater = 0;
            if (currentSuperHero == SuperHero.Aquaman)
            {
                _splash.SetActive(true);
                speedToUse = speedSwiming;
                // Counts physics time and spawns a swim effect at Y 0 each time the count passes
                // delayFXaquaman. With 0.5 and 0.02 s steps, that is about every 0.5 s.
                tmp_delayaquaman += Time.deltaTime;
                SetSwimSpeed(1f);
                if (tmp_delayaquaman > delayFXaquaman)
                {
                    if (!isIA)
                    {
                        MMVibrationManager.TransientHaptic(0.3f, 0.6f);
                    }
                    Instantiate(aquamanSwimFX, transform.position.SetY(0), Quaternion.identity);
                    tmp_delayaquaman = 0;
                }
            }
            else if (currentSuperHero == SuperHero.Superman)
            {
                // Superman keeps targetMovement at ground height and flies over the water.
                targetMovement.position = targetMovement.position.SetY(_follower._groundHeight.position.y);
                speedToUse = speedFlying;
            }
            else
            {
                // Heroes other than Aquaman and Superman swim at 0.3 of speedSwiming with the swim
                // animation at 0.8×.
                SetSwimSpeed(0.8f);
                speedToUse = speedSwiming * 0.3f;
            }
            return;
        }

        isSwimming = false;
        // On ground the balloon ends, Y snaps to ground height and the water probe offset is
        // restored. Flash runs at speedRunning, doubled on bonus levels, and every other hero at
        // 8.
        if (CheckGround())
        {
            InBaloon = false;
            isRunning = true;
            isSwimming = false;
            isClimbing = false;
            isOnABuilding = false;
            isWallForward = false;
            isAttacking = false;
            isBlocked = false;
            isDetectByEnnemy = false;
            _baloon.SetActive(false);
            transform.position = transform.position.SetY(_follower._groundHeight.position.y);
            sensRaycastWater = originalSensRaycastWater;
            if (currentSuperHero == SuperHero.Flash)
            {
                if (LevelManager.Instance.isBonusLevel)
                {
                    speedToUse = speedRunning * 2;
                }
                else
                {
                    speedToUse = speedRunning;
                }

                flashRunFX.Play();

                if (!isIA)
                {
                    // For the player as Flash, a light haptic fires each time the accumulated
                    // physics time passes durationBetweenRunHaptics.
                    tmpDurationBetweenRunHaptics += Time.deltaTime;
                    if (tmpDurationBetweenRunHaptics > durationBetweenRunHaptics)
                    {
                        tmpDurationBetweenRunHaptics = 0;
                        MMVibrationManager.TransientHaptic(0.3f, 0.3f);
                    }
                }
            }
            else
            {
                speedToUse = 8; //Slow ground speed  
            }
            return;
        }
        else
        {
            // With no ground and no water below, Superman flies on. Every other hero floats in the
            // balloon at speed 2.
            if (currentSuperHero == SuperHero.Superman)
            {
                speedToUse = speedFlying;
                isRunning = true;
                InBaloon = false;
                _baloon.SetActive(false);
                return;
            }
            else
            {
                _baloon.SetActive(true);
                InBaloon = true;
                speedToUse = 2;
                isRunning = false;
            }
        }

        if (!CheckWall() && !CheckWater() && !CheckTunnel()
            && !isRunning && !isJumping && !isAttacking && !isClimbing && !InBaloon)
        {
            isRunning = true;
        }
    }

    /// <summary>
    /// Casts along world +Z from the pivot against the building layer. The DebugPlus line is only a
    /// visual aid.
    /// </summary>
    public bool CheckBuilding()
    {
        Vector3 tmp_delta = new Vector3(0, 0.5f,0);
        bool cond = Physics.Raycast(transform.position ,Vector3.forward, distanceDetectionBuilding, layerBuilding);
        DebugPlus.DrawRay(transform.position, transform.forward * distanceDetectionBuilding).Color(Color.green);
        return cond;
    }
    /// <summary>
    /// Starts 1 unit ahead along world Z and casts along transform.up, so it finds enemy-layer
    /// colliders above that point.
    /// </summary>
    public bool CheckEnnemy()
    {
        Vector3 delta = new Vector3(0, 0, 1);
        bool cond = Physics.Raycast(transform.position+delta, transform.up, distanceDetectionBuilding, layerEnnemy);
        DebugPlus.DrawRay(transform.position.SetX(transform.position.x + 0.25f) + delta, transform.up * distanceDetectionBuilding).Color(Color.grey);
        return cond;
    }
    /// <summary>
    /// Casts up from the pivot against the tunnel layer, so any tunnel ceiling overhead counts.
    /// </summary>
    public bool CheckTunnel()
    {
        Vector3 tmp_delta = new Vector3(0, 0.5f, 0);
        bool cond = Physics.Raycast(transform.position , transform.up, distanceDetectionBuilding, layerTunel);
        DebugPlus.DrawRay(transform.position.SetX(transform.position.x + (-0.5f) ), transform.up * distanceDetectionBuilding).Color(Color.magenta);
        return cond;
    }
    /// <summary>
    /// Casts forward from 0.5 up against the wall layer. It stores the hit object's Car in car,
    /// which is null when the object has none, and clears car when nothing is hit.
    /// </summary>
    public bool CheckWall()
    {
        Vector3 tmp_delta = new Vector3(0, 0.5f, 0);
        bool cond = Physics.Raycast(transform.position + tmp_delta, transform.forward, out var hitInfo, distanceDetectionWall, layerWall);
        DebugPlus.DrawRay(transform.position.SetX(transform.position.x + 1f) + tmp_delta, transform.forward * distanceDetectionWall).Color(Color.cyan);
        if (cond)
        {
            car = hitInfo.transform.GetComponent<Car>();
            return cond;
        }

        car = null;
        return cond;
    }
    /// <summary>
    /// Casts down from 3 up and 2 ahead against the building layer.
    /// </summary>
    private bool CheckBuildingGround()
    {
        Vector3 tmp_delta = new Vector3(0, 3f, 2f);
        bool cond = Physics.Raycast(transform.position + tmp_delta, -transform.up, distanceDetectionGround, layerBuilding);
        DebugPlus.DrawRay(transform.position + tmp_delta, -transform.up * distanceDetectionGround).Color(Color.magenta);
        return cond;
    }

    /// <summary>
    /// A sphere of radius 2.5 swept 5 units down from 3 above the pivot, against the ground layer.
    /// SphereCast ignores colliders already overlapping the sphere at its start.
    /// </summary>
    public bool CheckGround()
    {
        Vector3 tmp_delta = new Vector3(0, 3f, 0);
        bool cond = Physics.SphereCast(transform.position + tmp_delta, 2.5f, -Vector3.up, out var hitInfo, 5, layerGround);
        DebugPlus.DrawRay(transform.position + tmp_delta, -transform.up * distanceDetectionGround).Color(Color.red);
        return cond;
    }
    /// <summary>
    /// Casts down from 0.5 up against the ending layer.
    /// </summary>
    public bool CheckEnding()
    {
        Vector3 tmp_delta = new Vector3(0, 0.5f, 0);
        bool cond = Physics.Raycast(transform.position + tmp_delta, -transform.up, distanceDetectionGround, layerEnding);
        DebugPlus.DrawRay(transform.position + tmp_delta.SetX(1), -transform.up * distanceDetectionGround).Color(Color.black);
        return cond;
    }
    /// <summary>
    /// Starts 3 up and sensRaycastWater ahead along world Z. layerWater may hold several layers,
    /// but only a hit on the layer named "Water" returns true. A hit on any other layer returns
    /// false and hides the splash.
    /// </summary>
    public bool CheckWater()
    {
        Vector3 tmp_delta = new Vector3(0,3f,sensRaycastWater);
        bool cond = Physics.Raycast(transform.position + tmp_delta, -transform.up, out var hitInfo, distanceDetectionWater, layerWater);
        DebugPlus.DrawRay(transform.position + tmp_delta, -transform.up * distanceDetectionWater).Color(Color.blue);
        if (cond)
        {
            if ( hitInfo.transform.gameObject.layer == LayerMask.NameToLayer("Water"))
            {
                return true;
            }
            _splash.SetActive(false);
            return false;


        }

       return false;
    }
    /// <summary>
    /// Each CurrentlyEquiped object is the skin shown for that hero. ChangeSuperHero turns exactly
    /// one of them on.
    /// </summary>
    public SkinSwitcher flashSkinSwitcher;
    public SkinSwitcher aquamanSkinSwitcher;
    public SkinSwitcher supermanSkinSwitcher;
    public SkinSwitcher spidermanSkinSwitcher;
    public SkinSwitcher hulkSkinSwitcher;
    public SkinSwitcher antmanSkinSwitcher;
    public SkinSwitcher invisibleSkinSwitcher;
    public GameObject speedupFx;
    public GameObject vertigoFx;
    /// <summary>
    /// Raised for the player after every ChangeSuperHero call, even when the hero did not change.
    /// </summary>
    public Action<SuperHero> heroChange;
    private bool _speedUp;
    private bool _vertigo;
    private bool _autoChange;
    private float _vertigoTimer;
    private float _autoChangeTimer;
    /// <summary>
    /// Receives the elapsed auto-change seconds from Update, and 5 when the window closes.
    /// </summary>
    public Action<float> autoTimeChange;

    public void ChangeSuperHero(SuperHero newSuperHero, bool playSmoke = true)
    {
        // Re-selecting the current hero, or passing None, gives no smoke or haptic. heroChange
        // still fires.
        if (newSuperHero == currentSuperHero || newSuperHero == SuperHero.None)
            playSmoke = false;

        // Switching to the hero marked perfect gives five gems and a short pop of the feedback, which
        // grows in 0.2 s, holds 0.5 s, then shrinks.
        if (_perfect && newSuperHero == _perfectSuperHero && newSuperHero != currentSuperHero)
        {
            SpawnGems();
            _perfectFeedback.transform.DOScale(Vector3.one,0.2f).SetEase(Ease.OutBack).OnComplete((() =>
            {
                DOVirtual.DelayedCall(0.5f, (() =>
                {
                     _perfectFeedback.transform.DOScale(Vector3.zero, 0.1f).SetEase(Ease.InBack);
                }));
            }));
        }

        // Each case shows one hero's equipped skin and hides the other six. None, or any value
        // without a case, leaves the models and currentSuperHero as they were.
        switch (newSuperHero)
        {
            case SuperHero.Flash:
                flashSkinSwitcher.CurrentlyEquiped.SetActive(true);
                aquamanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                spidermanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                supermanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                hulkSkinSwitcher.CurrentlyEquiped.SetActive(false);
                antmanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                invisibleSkinSwitcher.CurrentlyEquiped.SetActive(false);

                currentSuperHero = SuperHero.Flash;

                break;
            case SuperHero.Aquaman:
                flashSkinSwitcher.CurrentlyEquiped.SetActive(false);
                aquamanSkinSwitcher.CurrentlyEquiped.SetActive(true);
                spidermanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                supermanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                hulkSkinSwitcher.CurrentlyEquiped.SetActive(false);
                antmanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                invisibleSkinSwitcher.CurrentlyEquiped.SetActive(false);


                currentSuperHero = SuperHero.Aquaman;

                break;
            case SuperHero.Spiderman:
                flashSkinSwitcher.CurrentlyEquiped.SetActive(false);
                aquamanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                spidermanSkinSwitcher.CurrentlyEquiped.SetActive(true);
                supermanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                hulkSkinSwitcher.CurrentlyEquiped.SetActive(false);
                antmanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                invisibleSkinSwitcher.CurrentlyEquiped.SetActive(false);

                currentSuperHero = SuperHero.Spiderman;

                break;
            case SuperHero.Superman:
                flashSkinSwitcher.CurrentlyEquiped.SetActive(false);
                aquamanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                spidermanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                supermanSkinSwitcher.CurrentlyEquiped.SetActive(true);
                hulkSkinSwitcher.CurrentlyEquiped.SetActive(false);
                antmanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                invisibleSkinSwitcher.CurrentlyEquiped.SetActive(false);
                currentSuperHero = SuperHero.Superman;

                break;
            case SuperHero.Hulk:
                flashSkinSwitcher.CurrentlyEquiped.SetActive(false);
                aquamanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                spidermanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                supermanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                hulkSkinSwitcher.CurrentlyEquiped.SetActive(true);
                antmanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                invisibleSkinSwitcher.CurrentlyEquiped.SetActive(false);

                currentSuperHero = SuperHero.Hulk;

                break;
            case SuperHero.Antman:
                flashSkinSwitcher.CurrentlyEquiped.SetActive(false);
                aquamanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                spidermanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                supermanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                hulkSkinSwitcher.CurrentlyEquiped.SetActive(false);
                antmanSkinSwitcher.CurrentlyEquiped.SetActive(true);
                invisibleSkinSwitcher.CurrentlyEquiped.SetActive(false);

                currentSuperHero = SuperHero.Antman;

                break;
            case SuperHero.InvisibleWomen:
                flashSkinSwitcher.CurrentlyEquiped.SetActive(false);
                aquamanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                spidermanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                supermanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                hulkSkinSwitcher.CurrentlyEquiped.SetActive(false);
                antmanSkinSwitcher.CurrentlyEquiped.SetActive(false);
                invisibleSkinSwitcher.CurrentlyEquiped.SetActive(true);

                currentSuperHero = SuperHero.InvisibleWomen;

                break;
        }

        if (!isIA)
        {
            heroChange?.Invoke(currentSuperHero);
        }
        if (playSmoke )
        {
            tranformationFX.Play();
            if (!isIA)
            {
                MMVibrationManager.TransientHaptic(1, 0.6f);
            }
        }

        // Switching during a jump re-fires Jump on every animator, so the newly shown model also
        // plays the jump.
        if (isJumping)
        {
            foreach (var animator in allAnimator)
            {
                animator.SetTrigger("Jump");
            }
        }
    }

    /// <summary>
    /// Jump settings: apex height, duration in seconds, world Z distance and ease.
    /// </summary>
    public float jumpPower = 1;
    public float durationJump = 1;
    public float distanceJump = 10;
    public Ease easeJump = Ease.Linear;

    /// <summary>
    /// Run is cleared before the trigger fires. The landing point keeps X, sets Y to 0.5 and lies
    /// distanceJump further along world Z. Landing restores running and, for the player, fires a
    /// haptic and screen shake and returns the brain to FixedUpdate.
    /// </summary>
    public void Jump()
    {
        isJumping = true;
        isRunning = false;
        foreach (var animator in allAnimator)
        {
            animator.SetBool("Run", isRunning);
        }
        foreach (var animator in allAnimator)
        {
            animator.SetTrigger("Jump");
        }

        Vector3 posToJumpTo = new Vector3(transform.position.x, 0.5f, transform.position.z + distanceJump);

        if (!isIA)
        {
            brain.m_UpdateMethod = CinemachineBrain.UpdateMethod.LateUpdate;
        }

        jumpTween = transform.DOJump(posToJumpTo, jumpPower, 1, durationJump).SetEase(easeJump).OnComplete((() =>
        {
            isJumping = false;
            isRunning = true;
            foreach (var animator in allAnimator)
            {
                animator.SetBool("Run", isRunning);
            }

            if (!isIA)
            {
                MMVibrationManager.TransientHaptic(1, 0.8f);
                GameControlleur.Instance.ActivateScreenShake();
                brain.m_UpdateMethod = CinemachineBrain.UpdateMethod.FixedUpdate;
            }
        }));

    }

    /// <summary>
    /// Writes the multiplier into every animator, active or not. The three setters below differ
    /// only in the parameter name.
    /// </summary>
    private void SetSwimSpeed(float multiplicateurSpeed)
    {
        foreach (var animator in allAnimator)
        {
            animator.SetFloat(speedSwimingText, multiplicateurSpeed);
        }
    }

    /// <summary>
    /// These constants must match the float parameter names in the animator controllers.
    /// </summary>
    private const string speedSwimingText = "SwimSpeed";

    private void SetClimbSpeed(float multiplicateurSpeed)
    {
        foreach (var animator in allAnimator)
        {
            animator.SetFloat(speedClimbText, multiplicateurSpeed);
        }
    }
    private const string speedClimbText = "ClimbSpeed";

    private void SetDisctretionSpeed(float multiplicateurSpeed)
    {
        foreach (var animator in allAnimator)
        {
            animator.SetFloat(speedDiscretionText, multiplicateurSpeed);
        }
    }
    private const string speedDiscretionText = "DiscretionSpeed";

    /// <summary>
    /// Only active animators are written. CheckBuilding runs once per active animator and, when it
    /// hits, switches the shared flags to climbing, so a building ahead forces the climb pose. The
    /// balloon forces running off.
    /// </summary>
    public void ResetAnim()
    {
        foreach (var animator in allAnimator)
        {
            if (animator.isActiveAndEnabled)
            {
                if (CheckBuilding())
                {
                    isRunning = false;
                    isClimbing = true;
                }
                if (InBaloon)
                {
                    isRunning = false;
                }

                animator.SetBool("Run", isRunning);
                animator.SetBool("Swim", isSwimming);
                animator.SetBool("Climb", isClimbing);
                animator.SetBool("Dance", isDancing);
                animator.SetBool("Lose", isAngry);
                animator.SetBool("OnBuilding", isOnABuilding);
                animator.SetBool("Attack", isAttacking);
                animator.SetBool("Blocked", isBlocked);
                animator.SetBool("Detected", isDetectByEnnemy);
                animator.SetBool("Final", _isInFinal);
                animator.SetBool("Baloon", InBaloon);
                animator.SetBool("vertigo", _vertigo);
            }
        }

        
    }

    /// <summary>
    /// Parameterless wrappers around ChangeSuperHero with smoke enabled, one per hero.
    /// </summary>
    public void ChangeToFlash()
    {
        ChangeSuperHero(SuperHero.Flash);
    }
    public void ChangeToAquaman()
    {
        ChangeSuperHero(SuperHero.Aquaman);
    }
    public void ChangeToSpiderman()
    {
        ChangeSuperHero(SuperHero.Spiderman);
    }
    public void ChangeToSuperman()
    {
        ChangeSuperHero(SuperHero.Superman);
    }
    public void ChangeToHulk()
    {
        ChangeSuperHero(SuperHero.Hulk);
    }
    public void ChangeToAntMan()
    {
        ChangeSuperHero(SuperHero.Antman);
    }
    public void ChangeToInvibleWomen()
    {
        ChangeSuperHero(SuperHero.InvisibleWomen);
    }

    /// <summary>
    /// Ignored until GameControlleur reports the game started. None and any other value do nothing.
    /// </summary>
    public void CallActionButton(SuperHero superHeroToCall)
    {
        if(GameControlleur.Instance.gameStart)
        {
            switch (superHeroToCall)
            {
                case SuperHero.Antman:
                    ChangeSuperHero(SuperHero.Antman);
                    break;
                case SuperHero.Aquaman:
                    ChangeSuperHero(SuperHero.Aquaman);
                    break;
                case SuperHero.Flash:
                    ChangeSuperHero(SuperHero.Flash);
                    break;
                case SuperHero.Hulk:
                    ChangeSuperHero(SuperHero.Hulk);
                    break;
                case SuperHero.InvisibleWomen:
                    ChangeSuperHero(SuperHero.InvisibleWomen);
                    break;
                case SuperHero.Spiderman:
                    ChangeSuperHero(SuperHero.Spiderman);
                    break;
                case SuperHero.Superman:
                    ChangeSuperHero(SuperHero.Superman);
                    break;
                default:
                    break;
            }
        }
    }

   /// <summary>
   /// The first entry is the starting hero. Rivals draw from the first lvl.differentHeros entries,
   /// and Random.Range with ints excludes its maximum, so 3 gives indices 0 to 2. The count must
   /// not exceed the list size.
   /// </summary>
   [SerializeField] public List<SuperHero>  superHerosAvailable = new List<SuperHero>();
    /// <summary>
    /// Only rivals switch here. Speed counts as poor when it is 0 or at most speedWrongHero, or
    /// when it is below the base speed for the current climb, run or swim state. The timer is not
    /// reset on good frames, so waits add up across them. The random pick may repeat the current
    /// hero.
    /// </summary>
    public void    IAChangeHero()
    {
        if (isIA)
        {
            Level lvl = LevelManager.Instance.GetLevelForReal();
            if ( speedToUse == 0 || speedToUse <= speedWrongHero)
            {
                // With delayBetweenChange 1 and 0.02 s steps, the switch comes on about the 51st
                // poor step, when the count first passes 1 s.
                tmp_delayBetweenChange += Time.deltaTime;
                if (tmp_delayBetweenChange > delayBetweenChange)
                {
                    tmp_delayBetweenChange = 0;
                    SuperHero superHero = superHerosAvailable[UnityEngine.Random.Range(0, lvl.differentHeros)];
                    ChangeSuperHero(superHero);
                }
            }
            else if (isClimbing)
            {
                if (speedToUse < speedCliming)
                {
                    tmp_delayBetweenChange += Time.deltaTime;
                    if (tmp_delayBetweenChange > delayBetweenChange)
                    {
                        tmp_delayBetweenChange = 0;
                        SuperHero superHero = superHerosAvailable[UnityEngine.Random.Range(0, lvl.differentHeros)];
                        ChangeSuperHero(superHero);
                    }
                }
            }
            else if (isRunning)
            {
                if (speedToUse < speedRunning)
                {
                    tmp_delayBetweenChange += Time.deltaTime;
                    if (tmp_delayBetweenChange > delayBetweenChange)
                    {
                        tmp_delayBetweenChange = 0;
                        SuperHero superHero = superHerosAvailable[
                            UnityEngine.Random.Range(0, lvl.differentHeros)
                        ];
                        ChangeSuperHero(superHero);
                    }
                }
            }
            else if (isSwimming)
            {
                if (speedToUse < speedSwiming)
                {
                    tmp_delayBetweenChange += Time.deltaTime;
                    if (tmp_delayBetweenChange > delayBetweenChange)
                    {
                        tmp_delayBetweenChange = 0;
                        SuperHero superHero = superHerosAvailable[UnityEngine.Random.Range(0, lvl.differentHeros)];
                        ChangeSuperHero(superHero);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Default only; Start replaces it with the first entry of superHerosAvailable.
    /// </summary>
    public SuperHero currentSuperHero = SuperHero.Flash;

    /// <summary>
    /// World Z offset of the water probe start. The water branch sets it to 0 and the ground branch
    /// restores the saved value.
    /// </summary>
    public int sensRaycastWater = 1;
    public List<Animator> allAnimator = new List<Animator>();

    /// <summary>
    /// Non-null while a Hulk attack on a car is pending. The tween's completion sets it back to
    /// null.
    /// </summary>
    private Tween AttackTween;

    /// <summary>
    /// Finds a BadGuy in the scene, and throws if none exists. Priority 10 with every other camera
    /// at 0 makes _camLast live, following and looking at it.
    /// </summary>
    public void SetCamLast()
    {
        BadGuy guy = FindObjectOfType<BadGuy>();
        _camLast.Follow = guy.transform;
        _camLast.LookAt = guy.transform;
        _finalCamWallBreak.Priority = 0;
        _finalCam.Priority = 0;
        _normalCam.Priority = 0;
        _camLast.Priority = 10;
    }
}
