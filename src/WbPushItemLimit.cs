/*
 * Declares an empty component; the class holds no fields or behaviour.
 */
using UnityEngine;
using Obdatec;

public class WbPushItemLimit : MonoBehaviour
{
}
