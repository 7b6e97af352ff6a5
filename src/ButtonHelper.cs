/*
 * Holds a public SuperHero reference that other components can read.
 */
using UnityEngine;

public class ButtonHelper : MonoBehaviour
{
    public SuperHero superHero;
}
