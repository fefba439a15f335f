/*
 * Loops a clip in which the start bubble slides onto the end bubble, then vanishes while the point
 * text changes from 1 to 2 and a floating score of 2 appears at the end bubble. DoClip polls the
 * tween each second and, once it has stopped, waits two seconds before resetting and replaying it.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialClip2 : ITutorialStep
{
    [SerializeField]
    private RectTransform m_startBubble, m_endBubble;
    [SerializeField]
    private Text m_pointText;
    [SerializeField]
    private FloatingScore m_floatingScore;

    private Tween m_tween;

    public override string Text
    {
        get { return Localization.CurrentLanguage.GetString("TUTORIAL_2"); }
    }

    public override string Tip
    {
        get { return Localization.CurrentLanguage.GetString("PRO_TIP_2"); }
    }

    public override void Enable()
    {
        gameObject.SetActive(true);
        // The end position is read once here, so moving the end bubble later does not change the
        // tween's target.
        m_tween = m_startBubble.DOLocalMove(m_endBubble.localPosition, .8f).SetEase(Ease.InQuad).OnStepComplete(() =>
        {
            m_startBubble.gameObject.SetActive(false);
            m_pointText.text = "2";
            m_floatingScore.Setup(m_endBubble.localPosition, 2);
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
                // Waiting before Reset keeps the merged state and the score on screen for the two
                // seconds.
                yield return new WaitForSeconds(2);
                Reset();
                m_tween.Rewind();
                m_tween.Play();
            }
        }
    }

    void Reset()
    {
        m_startBubble.gameObject.SetActive(true);
        m_pointText.text = "1";
    }

    public override void Disable()
    {
        StopAllCoroutines();
        m_tween.Rewind();
        m_tween.Kill();
        Reset();
        gameObject.SetActive(false);
    }
}
