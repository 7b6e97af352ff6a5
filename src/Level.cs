/*
 * Per-level data: a bonus flag, hero unlock progress, a hero count and three button heroes.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
    public bool bonusLevel;
    public int ProgressUnlockHeroThisLevel;
    public int differentHeros;

    public SuperHero heroButton1;
    public SuperHero heroButton2;
    public SuperHero heroButton3;

}
