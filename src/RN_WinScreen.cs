/*
 * Declares a MonoBehaviour with no fields or behaviour of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RN_WinScreen : MonoBehaviour
{
}
