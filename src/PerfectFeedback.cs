/*
 * On start, floats its Text 150 local units up and fades its alpha to zero over one second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PerfectFeedback : MonoBehaviour
{
    private Text _text;
    void Start()
    {
        _text = GetComponent<Text>();
        transform.DOLocalMoveY(transform.localPosition.y + 150, 1).SetEase(Ease.OutQuad);
        Color col = _text.color;
        col.a = 0;
        _text.DOColor(col, 1);
    }
}
