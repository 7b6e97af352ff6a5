/*
 * Keeps one of several hero models active on the player. SwitchSuperHero ignores a request for the
 * current hero; otherwise it takes the first list entry with that hero, hides every model, shows
 * the found one, hands its Animator to the animation script, resets the controller's haptic timer
 * and plays the switch FX. An unknown hero only logs an error.
 */
using System.Collections.Generic;
using UnityEngine;

public class RN_PlayerModelSwitcher : MonoBehaviour
{
    [SerializeField] private RN_PlayerAnimation _playerAnimations;

    [SerializeField] private List<RN_SuperHeroModel> _superHeros = new List<RN_SuperHeroModel>();

    [SerializeField] private RN_PlayerController _PlayerController;

    [SerializeField] private ParticleSystem _onSwitchFx;

    private RN_SuperHeroModel _currentModel;

    public static RN_PlayerModelSwitcher Instance;

    public SuperHero CurrentHero => _currentModel.SuperHero;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The first list entry is treated as the current hero, so the list must not be empty, and
        // CurrentHero only works after this has run.
        _currentModel = _superHeros[0];
    }


    public void SwitchSuperHero(SuperHero superHeroToSwitchTo)
    {
        if (_currentModel.SuperHero == superHeroToSwitchTo)
        {
            return;
        }
        
        RN_SuperHeroModel heroModel = _superHeros.Find(s => s.SuperHero == superHeroToSwitchTo);
        
        if (heroModel != null)
        {
            VibrationManager.VibrateMedium();
            foreach (var hero in _superHeros)
            {
                hero.gameObject.SetActive(false);
            }

            _currentModel = heroModel;
            heroModel.gameObject.SetActive(true);
            _playerAnimations.SetAnimator(heroModel.HeroAnimator);
            _PlayerController.OnHeroSwitch();
            _onSwitchFx.Play();
        }
        else
        {
            Debug.LogError("There is no super hero named : " + superHeroToSwitchTo);
        }
    }
}
