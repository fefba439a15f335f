/*
 * Flashes a UI graphic to white and back by tweening its color through a getter and a setter.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FlashAnimation : MonoBehaviour
{
    [SerializeField]
    Graphic m_target;

    Color m_defaultColor;

    Tween m_tween;

    void Awake()
    {
        m_defaultColor = m_target.color;
    }

    public void Flash()
    {
        DOTween.To(GColor, SColor, Color.white, 0.2f)
               .SetLoops(2, LoopType.Yoyo)
               .SetEase(Ease.InOutExpo);
    }

    /// <summary>
    /// This always returns the color captured in Awake, so every flash starts from that color; with
    /// 2 yoyo loops the tween also ends on it.
    /// </summary>
    Color GColor()
    {
        return m_defaultColor;
    }
    void SColor(Color color)
    {
        m_target.color = color;
    }
}
