using UnityEngine;

/// <summary>
/// Per-model data: which hero this is and the Animator used while it is active.
/// </summary>
public class RN_SuperHeroModel : MonoBehaviour
{
    [SerializeField] private Animator _heroAnimator;
    [SerializeField] private Superhero _superHero;

    public Superhero SuperHero => _superHero;
    public Animator HeroAnimator => _heroAnimator;
}
