/*
 * Runs an end-of-level currency screen where a swinging needle picks a reward multiplier. Init
 * shows the base amount and, when positive, starts the needle yo-yoing between the two ends of
 * rangeAngle, revealing the normal collect button only after a delay. Each needle step rotates the
 * pivot and finds which angle band it sits in to set the multiplier and rewarded text. The
 * rewarded path pauses the needle during the ad and resumes it on close; either collect adds
 * currency, then loads the next level.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MiniGameCurrencyUI : MonoBehaviour
{

    public GameObject buttonNormalCollect;
    public Text normalCurrency;

    public GameObject buttonRewardedCollect;
    public Text rewardedCurrency;

    private float basicAmount;

    private Tween idScaleRewardedText;

    public Transform pivotNeedle;
    public Vector2 rangeAngle;

    private float currentAngle;

    public float timeNeedleMove;
    public Ease easeMoveNeedle;

    private Tween idMoveNeedle;

    [Serializable]
    public struct multiplicatorAngle
    {
        /// <summary>
        /// Each vector is a band with x as the upper angle and y as the lower; it matches only when
        /// x &gt; angle &gt; y, ends excluded.
        /// </summary>
        public Vector2[] angle;
        public float multiplicator;
    }

    public multiplicatorAngle[] listMultiplicator;

    public void Init(float normalAmount)
    {
        basicAmount = normalAmount;
        normalCurrency.text = normalAmount.ToString();
        if (basicAmount > 0)
        {
            StartRewardedGame();
        }
        else
        {
            // With nothing to earn, the needle never starts and the normal button stays as it was,
            // so idMoveNeedle is never set.
            buttonRewardedCollect.SetActive(false);
        }        
    }

    public float delayCollectDisplay;
    private void StartRewardedGame()
    {
        buttonNormalCollect.SetActive(false);
        Invoke("DisplayCollectNormal", delayCollectDisplay);

        currentAngle = rangeAngle.x;
        SetAngleNeedle();
        // Loops of -1 repeat forever, Yoyo swings back and forth, and OnUpdate refreshes rotation
        // and multiplier on every step.
        idMoveNeedle = DOTween.To(() => currentAngle, x => currentAngle = x, rangeAngle.y, timeNeedleMove).OnUpdate(delegate ()
        {
            SetAngleNeedle();
        }).SetLoops(-1, LoopType.Yoyo).SetEase(easeMoveNeedle);
    }

    private void DisplayCollectNormal()
    {
        buttonNormalCollect.transform.localScale = Vector3.zero;
        buttonNormalCollect.SetActive(true);
        buttonNormalCollect.transform.DOScale(Vector3.one, 0.2f)
            .SetEase(Ease.OutBack);
    }

    public float currentMultiplicator = 1;
    private void SetAngleNeedle()
    {
        if(pivotNeedle != null)
        {
            pivotNeedle.transform.localRotation = Quaternion.Euler(0,0, currentAngle);
        }

        // Stays 1 when no band contains the angle. The break leaves only the inner loop, so a
        // later entry that also matches overrides an earlier one.
        float multiplicator = 1f;
        for (int i = 0; i < listMultiplicator.Length; i++)
        {
            for (int j = 0; j < listMultiplicator[i].angle.Length; j++)
            {
                if(currentAngle < listMultiplicator[i].angle[j].x && currentAngle > listMultiplicator[i].angle[j].y)
                {
                    multiplicator = listMultiplicator[i].multiplicator;
                    break;
                }
            }
        }
        if(multiplicator != currentMultiplicator)
        {
            currentMultiplicator = multiplicator;
            if(rewardedCurrency != null)
            {
                idScaleRewardedText.Kill();
                idScaleRewardedText
                    = rewardedCurrency.transform.DOScale(Vector3.one * 1.1f, 0.05f)
                    .OnComplete(()=> {
                        idScaleRewardedText = rewardedCurrency.transform.DOScale(Vector3.one, 0.05f);
                    });
                // Truncates toward zero: basicAmount 15 with multiplier 1.5 gives 22.
                rewardedCurrency.text = ((int)(basicAmount * currentMultiplicator)).ToString();
            }
        }
    }

    public void CollectCurrencyNormal()
    {
        buttonNormalCollect.SetActive(false);
        buttonRewardedCollect.transform.DOScale(Vector3.zero, 0.1f);
        CurrencyManager.Instance.AddCurrency((int)basicAmount, 1);
        Invoke("RestartLevel", 1.5f);
    }

    #region Called in rewarded
    public void PressReward()
    {
        idMoveNeedle.Pause();
    }
    public void ContinueReward()
    {
        idMoveNeedle.Play();
    }

    public void CollectCurrencyRewarded()
    {
        buttonRewardedCollect.SetActive(false);
        // Cancels the pending reveal so the normal button cannot pop up after the rewarded choice.
        CancelInvoke("DisplayCollectNormal");
        buttonNormalCollect.transform.DOScale(Vector3.zero, 0.2f);
        CurrencyManager.Instance.AddCurrency((int)(basicAmount * currentMultiplicator), 1);
        Invoke("RestartLevel", 1f);
    }

    private void RestartLevel()
    {
        idMoveNeedle.Kill();
        MonoBehaviourSingleton<LevelManager>.Instance.LoadNextLevel();
    }

    #endregion
}
