/*
 * Shows floating texts from a reusable pool. An item is taken from the pool or instantiated when
 * the pool is empty, then shown, and returned to the pool after 1.2 seconds.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIFloatText : MonoBehaviour
{
    public FloatTextItem item;
    private List<FloatTextItem> itemPool= new List<FloatTextItem>();
    private List<FloatTextItem> curShow=new List<FloatTextItem>();
    private void Awake()
    {

    }

    public void ShowFloatTxt(string txt, Sprite img = null)
    {
        FloatTextItem _item;
        if (itemPool.Count < 1)
        {
            _item = Instantiate(item, transform);
            itemPool.Add(_item);
        }
        else
        {
            _item = itemPool[itemPool.Count - 1];
        }
        // A newly created item was just added above, so removing it here leaves it out of the pool
        // in both branches while it is shown.
        itemPool.Remove(_item);
        curShow.Add(_item);
        _item.gameObject.SetActive(true);
        _item.SetText(txt, img);
        _item.transform.SetAsFirstSibling();
        // SetUpdate(true) uses unscaled time, so items still return to the pool when timeScale is
        // 0.
        DOVirtual.DelayedCall(1.2f, () =>
        {
            _item.gameObject.SetActive(false);
            curShow.Remove(_item);
            itemPool.Add(_item);
        }).SetUpdate(true);

    }
}
