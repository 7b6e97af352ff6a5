/*
 * Reacts to what the player's collider touches and switches Cinemachine cameras for the ending. A
 * thief gets a random-side punch animation and, 0.1 s later, its knockback plus a hook particle.
 * An obstacle, when the controller accepts hits, plays the hit FX and a bounce-back on both the
 * controller and the animation. OnFinalStarts, OnFinalEnds and TriggerCamLast each rearrange
 * priorities so the intended virtual camera goes live.
 */
using System;
using Cinemachine;
using DG.Tweening;
using UnityEngine;

public class RN_PlayerInteractions : MonoBehaviour
{
    [SerializeField] private CinemachineVirtualCamera _gameplayCam;
    [SerializeField] private CinemachineVirtualCamera _finalCam;
    [SerializeField] private CinemachineVirtualCamera _breakWallCam;
    [SerializeField] private CinemachineVirtualCamera _policeCam;
    [SerializeField] private RN_PlayerAnimation _playerAnimation;
    [SerializeField] private RN_PlayerController _PlayerController;
    [SerializeField] private ParticleSystem _onHitFX;
    [SerializeField] private ParticleSystem _rightHookParticle;
    [SerializeField] private ParticleSystem _leftHookParticle;
    public static RN_PlayerInteractions Instance;
    CinemachineVirtualCamera _cam;

    private void Start()
    {
        // Assigned in Start, so the reference is still null during other scripts' Awake.
        Instance = this;
    }

    RN_BasicThief _lastThief;

    private void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent(out RN_BasicThief basicThief))
        {
            // Remembering the last thief keeps repeated trigger entries from the same thief from
            // punching it twice.
            if (basicThief == _lastThief)
            {
                return;
            }

            Debug.LogError(basicThief);
            // The int range 0 to 1 makes this an even coin flip.
            bool isRight = UnityEngine.Random.Range(0, 2) == 0;
            _playerAnimation.Punch(isRight);
            _lastThief = basicThief;
            DOVirtual.DelayedCall(.1f, () =>
            {
                basicThief.GetPunched(isRight);
                // The particle side is mirrored: a left punch (isRight false) plays
                // _rightHookParticle.
                if (!isRight)
                {
                    _rightHookParticle.Play();
                }
                else
                {
                    _leftHookParticle.Play();
                }
            });
            
        }

        if (other.CompareTag("Obstacle") && _PlayerController.CanBeHit)
        {
            _onHitFX.Play();
            _PlayerController.BounceBack();
            _playerAnimation.BounceBack();
        }
    }


    public void OnFinalEnds()
    {
        // The wall camera takes over 0.6 s later because priority 10 outranks the rest, while
        // normal time is restored immediately below.
        DOVirtual.DelayedCall(0.6f, () =>
        {
            _finalCam.Priority = 1;
            _breakWallCam.Priority = 10;
        });
        _PlayerController.OnFinalEnds();
    }

    public void OnFinalStarts(Vector3 endPos)
    {
        // Dropping the gameplay camera to 0 lets the final camera win at priority 1.
        _gameplayCam.Priority = 0;
        _finalCam.Priority = 1;
        UIController.Instance.ShowPanel(UIPanelName.FINAL);
        _playerAnimation.OnFinalStarts();
        _PlayerController.OnFinalStarts(endPos);
    }

    public void TriggerCamLast()
    {
        _finalCam.Priority = 0;
        _breakWallCam.Priority = 0;
        _gameplayCam.Priority = 0;
        // Only the police camera stays above 0, so it becomes the live one.
        _policeCam.Priority = 1;
      
    }
}
