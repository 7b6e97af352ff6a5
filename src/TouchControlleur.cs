/*
 * Exposes touch drag input as the Lean Touch scaled delta of the fingers chosen by the Use filter,
 * multiplied by LeanTouchstrenghSensibility.
 */
using UnityEngine;
using Lean.Touch;

public class TouchControlleur : MonoBehaviourSingleton<TouchControlleur>
{
    public float LeanTouchstrenghSensibility = 1f;
    public LeanFingerFilter Use = new LeanFingerFilter(true);

    public Vector2 GetInputFromLeanTouch()
    {
        return LeanGesture.GetScaledDelta(Use.GetFingers())*LeanTouchstrenghSensibility;
    }
}
