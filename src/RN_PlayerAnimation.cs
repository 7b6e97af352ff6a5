/*
 * Forwards gameplay events to the current hero's Animator: the InGame flag on game start, plus
 * punch, bounce-back and final-attack triggers. _inGame is remembered so that an animator swapped
 * in through SetAnimator starts in the right state.
 */
using UnityEngine;

public class RN_PlayerAnimation : MonoBehaviour
{
    [SerializeField] private Animator _playerAnimator;
    private bool _inGame;

    private void Awake()
    {
        GameManager.OnGameStarted += OnGameStarts;
    }

    private void OnDestroy()
    {
        GameManager.OnGameStarted -= OnGameStarts;
    }

    public void OnGameStarts()
    {
        _inGame = true;
        _playerAnimator.SetBool("InGame", _inGame);
    }

    public void SetAnimator(Animator newAnimator)
    {
        _playerAnimator = newAnimator;
        _playerAnimator.SetBool("InGame", _inGame);
    }

    public void Punch(bool isRight)
    {
        // Layer 1 is set to full weight so that the states the punch triggers there actually show.
        _playerAnimator.SetLayerWeight(1, 1);

        if (isRight)
        {
            _playerAnimator.SetTrigger("Punch_Right");
            return;
        }
        _playerAnimator.SetTrigger("Punch_Left");

    }

    public void BounceBack()
    {
        _playerAnimator.SetTrigger("BounceBack");
    }
    
    public void OnFinalStarts()
    {
        _playerAnimator.SetTrigger("FinalAttack");
    }
}
