/*
 * Loops a clip in which the start bubble slides onto the end bubble over 0.8 s, after which both
 * bubbles disappear and the heart switches to its empty sprite. DoClip checks the tween once a
 * second and, once it has stopped, waits two seconds, restores the full heart and both bubbles,
 * and rewinds and replays it. Disable stops the loop, rewinds and kills the tween and restores
 * that start state.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialClip3 : ITutorialStep
{
    [SerializeField]
    private Image m_heart;
    [SerializeField]
    private Sprite m_fullHeart, m_emptyHeart;
    [SerializeField]
    private RectTransform m_startBubble, m_endBubble;

    private Tween m_tween;

    public override string Text
    {
        get { return Localization.CurrentLanguage.GetString("TUTORIAL_3"); }
    }

    public override string Tip
    {
        get { return Localization.CurrentLanguage.GetString("PRO_TIP_3"); }
    }

    public override void Enable()
    {
        gameObject.SetActive(true);
        m_tween = m_startBubble.DOLocalMove(m_endBubble.localPosition, .8f).SetEase(Ease.InQuad).OnStepComplete(() =>
        {
            m_heart.sprite = m_emptyHeart;
            m_startBubble.gameObject.SetActive(false);
            m_endBubble.gameObject.SetActive(false);
        });
        m_tween.SetAutoKill(false);
        StartCoroutine(DoClip());
    }

    IEnumerator DoClip()
    {
        while (true)
        {
            if (m_tween.IsPlaying())
                yield return new WaitForSeconds(1);
            else
            {
                yield return new WaitForSeconds(2);
                Reset();
                m_tween.Rewind();
                m_tween.Play();
            }
        }
    }

    void Reset()
    {
        m_heart.sprite = m_fullHeart;
        m_startBubble.gameObject.SetActive(true);
        m_endBubble.gameObject.SetActive(true);
    }

    public override void Disable()
    {
        StopAllCoroutines();
        // Rewind moves the start bubble back to where it began before the tween is discarded.
        m_tween.Rewind();
        m_tween.Kill();
        Reset();
        gameObject.SetActive(false);
    }
}
