using UnityEngine;

public class DEBUG_ScreenshotMaker : MonoBehaviour
{
    public string screenshotName;
    public int currentScreenshot;
    public int superSizeScreenshot;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    [ContextMenu("Take Screenshot")]
    public void TakeScreenshot()
    {
        // superSizeScreenshot multiplies the resolution. Counter, minute and second join with no
        // separator, so shot 3 at 7m42s ends in 3742.png.
        ScreenCapture.CaptureScreenshot("Screenshot_" + screenshotName + "_" + currentScreenshot + System.DateTime.Now.Minute + System.DateTime.Now.Second + ".png",superSizeScreenshot);
        currentScreenshot++;
        Debug.Log("Screenshot captured");
    }
}
