/*
 * Inspector data for one hero model: which hero it represents and the Animator the player
 * animation script should drive.
 */
using UnityEngine;

public class RN_SuperHeroModel : MonoBehaviour
{
    [SerializeField] private Animator _heroAnimator;
    [SerializeField] private SuperHero _superHero;

    public SuperHero SuperHero => _superHero;
    public Animator HeroAnimator => _heroAnimator;
}
