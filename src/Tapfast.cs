/*
 * Pulses the object's scale down to 0.8 and back in 0.05 s steps, for 200 loops (about 10 s),
 * ending at its starting scale.
 */
using DG.Tweening;
using UnityEngine;

public class Tapfast : MonoBehaviour
{
    private void Start()
    {
        base.transform.DOScale(0.8f, 0.05f).SetLoops(200, LoopType.Yoyo);
    }
}
