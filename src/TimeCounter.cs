/*
 * Shows elapsed time in a TextMeshPro label and counts only while the static recordTime flag is
 * on. StartTimer and StopTimer flip that flag for every instance at once.
 */
using TMPro;
using UnityEngine;

public class TimeCounter : MonoBehaviour
{
    public TextMeshProUGUI timeText;
    
    float timePast;

    public static bool recordTime = false;

    void Update()
    {
        // The text is set before this frame's delta is added, so the display trails by one frame.
        timeText.text = MathFunction.NiceTimeFormat(timePast);
        if (recordTime) timePast += Time.deltaTime;
    }

    public static void StartTimer()
    {
        recordTime = true;
    }
    public static void StopTimer()
    {
        recordTime = false;
    }
}
