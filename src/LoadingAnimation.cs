/*
 * Spins the object clockwise once per second, endlessly, while it is enabled.
 */
using DG.Tweening;
using UnityEngine;

public class LoadingAnimation : MonoBehaviour
{
    Tweener m_tween;

    void OnEnable()
    {
        m_tween = transform.DORotate(new Vector3(0, 0, -360), 1f, RotateMode.FastBeyond360)
                            .SetEase(Ease.Linear)
                            .SetLoops(-1);
    }

    void OnDisable()
    {
        m_tween.Pause();
        // Restart returns the rotation to its starting angle before the tween is killed, and
        // OnEnable builds a new tween next time.
        m_tween.Restart(true);
        m_tween.Kill();
    }
}
