/*
 * Loops a tutorial clip in which a hand travels through the path waypoints from the start bubble
 * to the end bubble while the connection line stretches and turns to reach it. Enable builds a
 * DOTween sequence whose move steps call FollowHand on each update, then starts DoClip, which
 * waits while the sequence plays and then resets the visuals, pauses two seconds and replays it.
 * Disable relies on Enable having built the sequence.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialClip1 : ITutorialStep
{
    [SerializeField]
    private Image m_startBubble, m_endBubble;
    [SerializeField]
    private RectTransform m_connectionLine;
    [SerializeField]
    private Transform m_hand;
    [SerializeField]
    private Sprite m_selectedSprite, m_originalSprite;

    private Sequence m_sequence;

    [SerializeField]
    private GameObject m_circleIndicator;
    [SerializeField]
    private Transform[] path;

    private Transform m_endBubbleTransform;
    private Transform m_startBubbleTransform;

    public override string Text
    {
        get { return Localization.CurrentLanguage.GetString("TUTORIAL_1"); }
    }

    public override string Tip
    {
        get { return Localization.CurrentLanguage.GetString("PRO_TIP_1"); }
    }

    void Awake()
    {
        m_endBubbleTransform = m_endBubble.transform;
        m_startBubbleTransform = m_startBubble.transform;
    }

    /// <summary>
    /// The hand runs along the path from the start bubble to the end bubble, the line following it;
    /// on arrival the end bubble is selected and the circle indicator shows.
    /// </summary>
    public override void Enable()
    {
        gameObject.SetActive(true);
        m_hand.gameObject.SetActive(true);
        m_hand.position = m_startBubbleTransform.position;
        m_sequence = DOTween.Sequence();
        foreach (Transform point in path)
        {
            // Each waypoint adds a 0.4 s linear leg, so three waypoints plus the final leg to the
            // end bubble take 1.6 s.
            m_sequence.Append(m_hand.DOMove(point.position, .4f).SetEase(Ease.Linear).OnUpdate(FollowHand));
        }
        m_sequence.Append(m_hand.DOMove(m_endBubbleTransform.position, .4f).SetEase(Ease.Linear).OnUpdate(FollowHand).OnStepComplete(() =>
        {
            m_endBubble.sprite = m_selectedSprite;
            m_circleIndicator.SetActive(true);
        }));
        // Kept alive so the loop can Rewind and Play the same sequence again.
        m_sequence.SetAutoKill(false);
        StartCoroutine(DoClip());
    }

    void FollowHand()
    {
        // Marks the start bubble as selected as soon as the hand moves; Reset is what restores the
        // original sprite.
        m_startBubble.sprite = m_selectedSprite;
        m_connectionLine.sizeDelta = new Vector2(SetEndPointAt(m_hand.localPosition), m_connectionLine.sizeDelta.y);
    }

    IEnumerator DoClip()
    {
        while (true)
        {
            if (m_sequence.IsPlaying())
                yield return new WaitForSeconds(1);
            else
            {
                // Reset runs before the pause, so the hand is hidden and both bubbles show the
                // original sprite during the two-second gap.
                Reset();
                yield return new WaitForSeconds(2);
                m_hand.gameObject.SetActive(true);
                m_sequence.Rewind();
                m_sequence.Play();
            }
        }
    }

    public float SetEndPointAt(Vector3 position)
    {
        // The line's width becomes the 2D distance to the hand and its z rotation the angle of
        // that offset: an offset of (3, 4) gives width 5 and about 53.13 degrees.
        float distance = Vector2.Distance(position, m_connectionLine.localPosition);
        Vector3 direction = position - m_connectionLine.localPosition;
        m_connectionLine.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
        return distance;
    }

    void Reset()
    {
        m_hand.position = m_startBubbleTransform.position;
        m_hand.gameObject.SetActive(false);
        m_startBubble.sprite = m_originalSprite;
        m_endBubble.sprite = m_originalSprite;
        m_connectionLine.sizeDelta = new Vector2(0f, 7f);
        m_circleIndicator.SetActive(false);
    }

    public override void Disable()
    {
        // Stopping the loop first keeps DoClip from replaying a killed sequence; Rewind before
        // Kill returns the hand to the start of the first leg.
        StopAllCoroutines();
        m_sequence.Rewind();
        m_sequence.Kill();
        Reset();
        gameObject.SetActive(false);
    }
}
