/*
 * Blinks a UI graphic between its own color and m_colorFlash in an endless loop while enabled. The
 * sequence is built once, on the first enable, and reused afterwards.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RibonAnimation : MonoBehaviour
{
    [SerializeField]
    Color m_colorFlash = Color.white;

    Sequence m_sequence;

    Color m_defaultColor;

    void OnEnable()
    {
        if (m_sequence == null)
        {
            m_sequence = DOTween.Sequence();

            var target = GetComponent<Graphic>();

            // Zero-duration steps snap the color instantly, so the blink rhythm comes only from
            // the 0.5s delay on the second step.
            m_sequence
                .Append(DOTween.To(()=>target.color,
                                   color => target.color = color,
                                   m_colorFlash,
                                   0f));
            
            // target.color is read here while the sequence is being built, before the first step
            // has run, so the color returned to is the original one.
            m_sequence
                .Append(DOTween.To(()=>target.color,
                                   color => target.color = color,
                                   target.color,
                                   0f).SetDelay(0.5f));
            m_sequence
                .SetLoops(-1, LoopType.Yoyo);

            m_sequence.SetAutoKill(false);
        }
        m_sequence.Play();
    }

    void OnDisable()
    {
        m_sequence.Pause();
    }

    void OnDestroy()
    {
        m_sequence.Kill();
    }
}
