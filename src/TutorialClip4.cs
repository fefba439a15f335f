/*
 * Shows the end transform spinning endlessly while bubbles take turns sliding into it. Enable
 * starts a linear rotation of 360 degrees every 2.5 s and, when there are bubbles, an endlessly
 * looping sequence of 0.8 s moves in which each finished move hides its bubble and shows the next,
 * wrapping to the first. Disable stops and rewinds both tweens, then hides all bubbles.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialClip4 : ITutorialStep
{
    [SerializeField]
    private RectTransform[] m_bubbles;
    [SerializeField]
    private RectTransform m_endTransform;

    private Tweener m_rotateTween;
    private Sequence m_sequence;

    public override string Text
    {
        get { return Localization.CurrentLanguage.GetString("TUTORIAL_4"); }
    }

    public override string Tip
    {
        get { return Localization.CurrentLanguage.GetString("PRO_TIP_4"); }
    }

    public override void Enable()
    {
        gameObject.SetActive(true);
        m_rotateTween = m_endTransform.DORotate(new Vector3(0, 0, -360f), 2.5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
        if (m_bubbles.Length > 0)
        {
            m_sequence = DOTween.Sequence();
            // Only the first bubble is shown at the start; the others are expected to be hidden,
            // as Reset leaves them.
            m_bubbles[0].gameObject.SetActive(true);
            for (int i = 0; i < m_bubbles.Length; i++)
            {
                // A per-iteration copy is needed because the callbacks run after the loop ends,
                // when the shared loop variable equals the array length.
                int tmpI = i;
                var tween = m_bubbles[i].DOLocalMove(m_endTransform.localPosition, .8f).SetEase(Ease.InQuad).OnStepComplete(() =>
                {
                    m_bubbles[tmpI].gameObject.SetActive(false);
                    if (tmpI + 1 < m_bubbles.Length)
                        m_bubbles[tmpI + 1].gameObject.SetActive(true);
                    else
                        m_bubbles[0].gameObject.SetActive(true);
                });
                m_sequence.Append(tween);
            }
            m_sequence.SetAutoKill(false);
            m_sequence.SetLoops(-1).Play();
        }
    }

    public void Reset()
    {
        foreach (var bubble in m_bubbles)
            bubble.gameObject.SetActive(false);
    }

    public override void Disable()
    {
        m_sequence.Pause();
        m_sequence.Rewind();
        m_sequence.Kill();
        m_rotateTween.Pause();
        m_rotateTween.Rewind();
        m_rotateTween.Kill();
        Reset();
        gameObject.SetActive(false);
    }
}
