/*
 * Loading screen that loads build scene 1 in the background with activation held back. It animates
 * a percentage label and fill bar toward Unity's reported progress, one percent per frame, and
 * lets the scene activate after reaching 100%.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class WbLoadingScene : MonoBehaviour
{
    public Text txt;
    public Image fillImg;
    int currentProgress;
    int targetProgress;
    private void Awake()
    {
        currentProgress = 0;
        targetProgress = 0;
        fillImg.fillAmount = 0;
        txt.text = "加载中...0%";
        StartCoroutine(LoadMainScene());
    }
    private IEnumerator LoadMainScene()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        AsyncOperation operation = SceneManager.LoadSceneAsync(1);
        //allowSceneActivation是指当在异步加载过程中,预初始化的场景是否立马呈现,这里设置为false
        operation.allowSceneActivation = false;
        //加载中的进度条直接从unity计算的进度计算到90%
        while (operation.progress < 0.9f)
        {
            //progress是unity中计算的进度,最大为0.9f,转换为int的话,乘以100,
            targetProgress = (int)(operation.progress * 100);
            // Waits for the counter to catch up before progress is read again; a jump from 0 to 45
            // takes 45 frames.
            yield return LoadProgress();
        }
        //然后把加载进度手动从90%加载到100%,
        targetProgress = 100;
        yield return LoadProgress();
        yield return new WaitForSecondsRealtime(0.5f);
        operation.allowSceneActivation = true;
    }
    /// <summary>
    /// Advances one percent per frame through WaitForEndOfFrame and ends once currentProgress
    /// reaches targetProgress; the value never moves backward.
    /// </summary>
    IEnumerator<YieldInstruction> LoadProgress()
    {
        while (currentProgress < targetProgress)
        {
            currentProgress++;
            txt.text = $"加载中...{currentProgress}%";
            fillImg.fillAmount = currentProgress / 100f;
            yield return new WaitForEndOfFrame();
        }
    }
}
