/*
 * Drives two reusable DOTween animations on this transform: a looping squash-and-stretch wobble
 * and a scale shake. Setup must run before any other method, because it records the starting scale
 * and builds both tweens paused and kept alive. The other methods only play, pause, rewind or kill
 * those tweens.
 */
using DG.Tweening;
using UnityEngine;


public class BubbleAnimation : MonoBehaviour
{
    float m_originaSize;
    [SerializeField]
    float m_finalSize;

    Sequence m_sequence;

    Transform m_transform;

    Tween m_shakeTween;

    public void Setup()
    {
        m_transform = transform;
        // Only the x scale is read, so the object is assumed to start uniformly scaled.
        m_originaSize = m_transform.localScale.x;

        m_sequence = DOTween.Sequence();
        // Each step goes to the target and back with 2 yoyo loops of 0.15s, so one cycle lasts
        // 0.6s: it widens x to m_finalSize, then stretches y to m_finalSize, and both steps set
        // the z scale to 0.
        m_sequence.Append(m_transform
                                  .DOScale(new Vector3(m_finalSize, m_originaSize, 0f), 0.15f)
                                  .SetLoops(2, LoopType.Yoyo)
                                  .SetEase(Ease.OutBack));

        m_sequence.Append(m_transform
                                  .DOScale(new Vector3(m_originaSize, m_finalSize, 0f), 0.15f)
                                  .SetLoops(2, LoopType.Yoyo)
                                  .SetEase(Ease.OutBack));
        m_sequence.SetAutoKill(false);
        m_sequence.Pause();

        m_shakeTween = m_transform.DOShakeScale(.7f, 30f, 10, 90f)
                                  .SetEase(Ease.OutBack)
                                  .Pause();

        m_shakeTween.SetAutoKill(false);
    }

    public bool IsPlaying()
    {
        return m_sequence.IsPlaying();
    }

    public void Shake()
    {
        m_shakeTween.Play();
    }

    public void StopShake()
    {
        m_shakeTween.Pause();
        // Rewinding puts the scale back where the shake began, so a stopped shake leaves no
        // offset.
        m_shakeTween.Rewind(true);
    }

    public void Play()
    {
        m_sequence.SetLoops(-1).Play();
    }

    public void Pause()
    {
        m_sequence.Pause();
    }

    public void OnDestroy()
    {
        if (m_sequence != null)
            m_sequence.Kill(false);
        if (m_shakeTween != null)
            m_shakeTween.Kill(false);
    }
}
