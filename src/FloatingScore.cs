/*
 * Shows a "+points" label that grows and fades out, then hides itself and, if a pool was given,
 * marks itself free in it. It drives either a UI Text or a TextMesh on the same object, chosen by
 * m_isUI in Awake. The getter and setter pairs route DOTween's color and scale tweens to whichever
 * one is in use.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FloatingScore : MonoBehaviour
{

    [SerializeField]
    bool m_isUI;

    Color m_defaultColor;
    Transform m_transform;

    TextMesh m_textMesh;

    Text m_text;

    void Awake()
    {
        if (m_isUI)
        {
            m_text = GetComponent<Text>();
        }
        else
        {
            m_textMesh = GetComponent<TextMesh>();
        }

        m_transform = transform;
        m_defaultColor = m_isUI ? m_text.color : m_textMesh.color;
    }

    public void Setup(Vector3 spawnPoint, int points, Pool<FloatingScore> pool = null)
    {
        gameObject.SetActive(true);
        m_transform.localScale = Vector3.one;

        string str = "+" + points;

        if (m_isUI)
        {
            m_text.text = str;
        }
        else
        {
            m_textMesh.text = str;
        }

        m_transform.localPosition = spawnPoint;

        Sequence sequence = DOTween.Sequence();
        // Both tweens start at time 0 and run side by side: the scale grows for 0.7s, while the
        // fade waits 0.3s and then runs 0.5s, so the sequence completes at 0.8s.
        sequence.Insert(0f, DOTween.ToAlpha(GColor, SColor, 0f, 0.5f).SetDelay(0.3f));
        sequence.Insert(0f, DOTween.ToAxis(GScale, SScale, 1.5f, .7f, AxisConstraint.None));
        sequence.Play();
        sequence.OnComplete(() =>
        {
            gameObject.SetActive(false);

            if (m_isUI)
            {
                // The fade leaves alpha at 0, so the color captured in Awake is restored before
                // the label is reused.
                m_text.color = m_defaultColor;
            }
            else
            {
                m_textMesh.color = m_defaultColor;
            }

            if (pool != null)
            {
                // Only the in-use flag is cleared here, since the object was already hidden above.
                pool.DeactiveFromPool(this);
            }
        });
    }

    Color GColor()
    {
        return m_isUI ? m_text.color : m_textMesh.color;
    }

    void SColor(Color color)
    {
        if (m_isUI)
        {
            m_text.color = color;
        }
        else
        {
            m_textMesh.color = color;
        }
    }

    Vector3 GScale()
    {
        // The scale tween starts from 1 every time, whatever the current scale is.
        return Vector3.one;
    }

    void SScale(Vector3 vector3)
    {
        m_transform.localScale = vector3;
    }
}
