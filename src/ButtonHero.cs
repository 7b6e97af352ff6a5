/*
 * Drives one hero-select button: it tracks whether its hero is the player controller's current
 * hero, shows the matching helper object and label, and forwards taps to the tutorial check and
 * the player. While enabled it subscribes to the controller's heroChange event and sets the
 * animator's IsSelected flag from each change. SetupButton needs superHeroButton already set,
 * since it picks both the helper and the text from it.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class ButtonHero : SerializedMonoBehaviour
{
   public SuperHero superHeroButton;
   public Image iconeHeroImage;
   public Text heroTxt;
   public PlayerControlleur playerControlleur;

   public bool autoPress;

   private Button buttonComponent;
   private Image imageButton;
   public Animator _animator;
   
   public List<ButtonHelper> buttonHelpers = new List<ButtonHelper>();
   private void Start()
   {
      buttonComponent = GetComponent<Button>();
   }

   private void OnEnable()
   {
      playerControlleur.heroChange += HeroChange;
      // Applies the current hero at once, so the highlight is right before any heroChange event
      // fires.
      HeroChange(playerControlleur.currentSuperHero);
   }

   private void OnDisable()
   {
      playerControlleur.heroChange -= HeroChange;
   }
   
   private void HeroChange(SuperHero type)
   {
      if (type == superHeroButton)
      {
         _animator.SetBool("IsSelected",true);
      }
      else
      {
         _animator.SetBool("IsSelected",false);
      }
   }

 
   public void SetupButton()
   {
      // Find returns null when no helper matches superHeroButton; the check below then logs an
      // error and returns, leaving every helper's active state unchanged.
      var buttonHelper = buttonHelpers.Find(b => b.superHero == superHeroButton);
      var gmHelper = buttonHelper ? buttonHelper.gameObject : null;
      if (gmHelper  == null)
      {
         Debug.LogError("FUCK THAT");
         return;
      }
      // All helpers are hidden first so that only the matching one ends up active.
      for (int i = 0; i < buttonHelpers.Count; i++)
      {
         buttonHelpers[i].gameObject.SetActive(false);
      }
      gmHelper.SetActive(true);
      SetHeroTxt();
   }


   public void ChangeHero()
   {
      // The tutorial check runs before the action, so a matching tutorial unpauses the game before
      // the player acts.
      GameControlleur.Instance.CheckTuto(superHeroButton);
      playerControlleur.CallActionButton(superHeroButton);
     
   }


   public void SetHeroTxt()
   {
      // None and any hero not listed get an empty label.
      switch (superHeroButton)
      {
         case SuperHero.Spiderman:
            heroTxt.text = "攀爬超人";
            break;
         case SuperHero.Aquaman:
            heroTxt.text = "水型超人";
            break;
         case SuperHero.Flash:
            heroTxt.text = "快跑超人";
            break;
         case SuperHero.Superman:
            heroTxt.text = "飞行超人";
            break;
         case SuperHero.Hulk:
            heroTxt.text = "力量超人";
            break;
         case SuperHero.Antman:
            heroTxt.text = "缩小超人";
            break;
         case SuperHero.InvisibleWomen:
            heroTxt.text = "隐形超人";
            break;
         case SuperHero.None:
            heroTxt.text = "";
            break;
         default:
            heroTxt.text = "";
            break;
      }
   }

   public void UnSelect()
   {
    
   }
}
