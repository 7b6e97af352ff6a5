/*
 * When punched, a thief sprays gems that grow in and jump ahead onto the track, triggers a heavy
 * vibration and its Death animation, leaps sideways out of the lane, and disables this component.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class RN_BasicThief : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [SerializeField] private GameObject _gemToDropModel;
    [SerializeField] private int _amountOfGemToDrop = 5;

    public void GetPunched(bool isRight)
    {
        for (int i = 0; i < _amountOfGemToDrop; i++)
        {
            Transform diamond = Instantiate(_gemToDropModel, transform.position, Quaternion.identity).transform;
            RN_PickableGem gem = diamond.GetComponent<RN_PickableGem>();
            // The gem starts unpickable so it can't be collected mid-flight; the jump's OnComplete
            // re-enables it on landing.
            gem.SetState(false);
            diamond.transform.localScale = Vector3.zero;
            diamond.DOScale(Vector3.one, 0.9f).SetEase(Ease.OutQuint);
            // The landing spot is 25 to 34 units ahead (the int Random.Range excludes 35), centred
            // at x 0 and y 1, with a jump height of 2 to 4.
            diamond.DOJump((transform.position + Vector3.forward * (Random.Range(25, 35))).SetX(0).SetY(1),
                Random.Range(2, 5),
                1, 1f).OnComplete(() => { gem.SetState(true); });
        }
        
        VibrationManager.VibrateHeavy();
        _animator.SetTrigger("Death");
        // The sideways direction follows isRight: false sends the thief 10 units left and true
        // sends it 10 units right, both 20 ahead and 3 lower, over 1.8 s.
        if (!isRight)
        {
            transform.DOJump(transform.position + Vector3.forward * 20 - Vector3.right * 10 - Vector3.up * 3, 5, 1, 1.8f);
        }
        else
        {
            transform.DOJump(transform.position + Vector3.forward * 20 + Vector3.right * 10 - Vector3.up * 3, 5, 1, 1.8f);
        }

        this.enabled = false;
    }
}
