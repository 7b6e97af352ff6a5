/*
 * Tints a UI Text back and forth forever between its starting colour and endColor, taking duration
 * seconds each way.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Text))]
public class TintFade : MonoBehaviour
{
    public Text m_Text;
    public Color endColor = Color.white;
    public float duration = 1f;

    void Awake()
    {
        // Overrides any reference set in the inspector; RequireComponent makes sure a Text exists.
        m_Text = GetComponent<Text>();
    }

    void Start()
    {
        m_Text.DOColor(endColor, duration)
            .SetLoops(-1, LoopType.Yoyo);
    }

    void Update()
    {
    }
}
