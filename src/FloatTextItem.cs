/*
 * On each enable, animates a label from half size to full size, fades it from 0.75 to full alpha
 * and raises it 300 units. SetText also sizes the background to fit the text and the optional
 * icon.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FloatTextItem : MonoBehaviour
{

    private void OnEnable()
    {
        transform.localScale = Vector3.one / 2;
        transform.localPosition = Vector3.zero;
        GetComponent<CanvasGroup>().alpha = 0.75f;
        transform.DOScale(1, 0.75f);
        GetComponent<CanvasGroup>().DOFade(1, 0.5f);
        transform.DOLocalMoveY(300, 0.8f).SetEase(Ease.OutBack);
    }

    public void SetText(string txt, Sprite img = null)
    {
        Text text = transform.GetChild(0).GetComponent<Text>();
        Image icon = text.transform.GetChild(0).GetComponent<Image>();
        text.text = txt;
        icon.gameObject.SetActive(false);
        // Width is the text's preferred width plus padding: 100 without an icon and 170 with one,
        // so text 200 wide gives 300 or 370.
        int extra = 100;
        if (img)
        {
            icon.gameObject.SetActive(true);
            icon.sprite = img;
            extra = 170;
        }

        float width = text.preferredWidth;
        GetComponent<RectTransform>().sizeDelta = new Vector2(width + extra, 65);
    }
}
