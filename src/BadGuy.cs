/*
 * Sets up the level's opponent and launches it when the player hits it. Start shows one villain
 * model, chosen by level index. OnHitByPlayer plays effects and then, after short tweened delays,
 * fires the hit animation and applies an impulse scaled by hit quality. Update waits for forward
 * speed to drop below 1, then switches the camera and reports level success.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BadGuy : MonoBehaviour
{
    [SerializeField]
    Animator _animator;

    [SerializeField]
    float _impulseForce = 60f;

    [SerializeField]
    Rigidbody _rb;

    [SerializeField]
    ParticleSystem[] _onHitFx;

    [SerializeField]
    List<GameObject> _vilainList;
    GameObject _currentVilain;

    bool _hasBeenHit = false;

    void Start()
    {
        // Wraps the level index onto the list, so level 7 with 3 villains picks index 1. An empty
        // list makes the int modulo throw.
        _currentVilain = _vilainList[LevelManager.Instance.GetLevelIndex() % _vilainList.Count];

        for (int i = 0; i < _vilainList.Count; i++)
        {
            _vilainList[i].gameObject.SetActive(false);
        }

        _currentVilain.SetActive(true);
        // Replaces the inspector Animator with the chosen model's, so the Hit trigger and speed
        // changes reach the visible villain.
        _animator = _currentVilain.GetComponent<Animator>();

    }

    public void OnHitByPlayer(PerfectState state)
    {
        _rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        VibrationManager.VibrateHeavy();

        //Feedbacks
        for (int i = 0; i < _onHitFx.Length; i++)
        {
            // Detaching keeps each effect where the hit happened instead of letting it fly off
            // with the body.
            _onHitFx[i].transform.parent = null;
            _onHitFx[i].Play();
        }

        //Physics
        DG.Tweening.DOVirtual.DelayedCall(0.1f, () =>
        {
            _animator.SetTrigger("Hit");
            DOVirtual.DelayedCall(0.5f, () =>
            {
                // Arming the stop check 0.6 s after the hit stops Update from firing while the
                // body is still at rest before the impulse.
                _hasBeenHit = true;
            });

            switch (state)
            {
                // With the default force of 60, Bad pushes (0, 4.95, 19.8), Good (0, 11.25, 67.5)
                // and Perfect (0, 12, 156).
                case PerfectState.Bad:
                    _animator.speed = 1f;
                    _rb.AddForce((Vector3.up * 0.25f + Vector3.forward) * _impulseForce * .33f, ForceMode.Impulse);
                    break;

                case PerfectState.Good:
                    _animator.speed = 0.75f;
                    _rb.AddForce((Vector3.up * 0.25f + Vector3.forward * 1.5f) * _impulseForce * .75f, ForceMode.Impulse);
                    break;

                case PerfectState.Perfect:
                    _animator.speed = 0.75f;
                    _rb.AddForce((Vector3.up * 0.2f + Vector3.forward * 2.6f) * _impulseForce, ForceMode.Impulse);
                    break;
            }
        });


    }

    // Update is called once per frame
    void Update()
    {
        // Zeroed every frame, on top of the frozen rotations, so contacts never set the body
        // spinning.
        _rb.angularVelocity = Vector3.zero;
        if (_hasBeenHit && _rb.velocity.z < 1f)
        {
            GameControlleur.Instance.player.SetCamLast();

            // Cleared at once so the camera switch and the delayed success run only once per hit.
            _hasBeenHit = false;
            DOVirtual.DelayedCall(2f, () =>
            {
                GameManager.Instance.LevelSuccess();
                RN_ScreenWin.Instance.UpdateWinScreen();
            });
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Keeps the speed but points all of it along +Z, so (3, 4, 0) becomes (0, 0, 5) and a
        // bounce can't knock the villain off its forward line.
        _rb.velocity = Vector3.forward * _rb.velocity.magnitude;
    }
}
