/*
 * Scales the object up and down endlessly toward m_percentage, started and stopped on demand.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PulsingAnimation : MonoBehaviour
{
    [SerializeField]
    float m_percentage = 1f;
    [SerializeField]
    float m_speed;

    Transform m_transform;
    Text m_text;
    TextMesh m_textMesh;

    bool m_started;

    Tweener m_tweener;

    public void Awake()
    {
        m_transform = transform;
    }

    public void Pulse()
    {
        // This guard keeps a second looping tween from stacking on the same transform.
        if (m_started)
            return;

        m_started = true;
        // m_speed is the duration of one half-pulse in seconds, so larger values pulse more
        // slowly; the z scale goes to 0.
        m_tweener = m_transform.DOScale(new Vector3(m_percentage, m_percentage, 0f), m_speed)
                              .SetLoops(-1, LoopType.Yoyo);
    }

    public void StopPulse()
    {
        m_started = false;
        m_tweener.Kill();
        // This expects Pulse to have run, since m_tweener is only assigned there; Vector2.one
        // converts to a scale of (1, 1, 0).
        m_transform.localScale = Vector2.one;
    }
}
