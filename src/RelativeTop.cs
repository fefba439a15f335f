/*
 * Moves this rectangle's top edge to sit below another rectangle, plus a gap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RelativeTop : MonoBehaviour
{
    [SerializeField]
    RectTransform m_rect;
    [SerializeField]
    float space;

    IEnumerator Start()
    {
        // Waits one frame so layout has sized m_rect; for example, a height of 120 and space of 10
        // set the top offset to -130.
        yield return null;
        RectTransform myRect = GetComponent<RectTransform>();

        myRect.offsetMax = new Vector2(myRect.offsetMax.x, -(m_rect.rect.height + space));
    }
}
