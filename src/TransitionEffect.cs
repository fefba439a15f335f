/*
 * Full-screen fade image kept as a single instance that survives scene loads. Blackout fades the
 * image in to opaque and then calls back. Dismiss fades it out, runs its callback and then hides
 * the root. The first instance starts opaque, so the screen stays black until Dismiss is called.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TransitionEffect : MonoBehaviour
{
    static TransitionEffect s_instance;

    [SerializeField]
    GameObject m_root;

    [SerializeField]
    Image m_image;

    public static TransitionEffect GeInstance()
    {
        return s_instance;
    }

    private void Awake()
    {
        // Only the first instance registers and persists; later instances stay in their scene
        // unregistered, and GeInstance returns null until one has woken.
        if (s_instance == null)
        {
            s_instance = this;

            DontDestroyOnLoad(gameObject);

            InstantBlackout();            
        }
    }

    public void InstantBlackout()
    {
        m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, 1f);
    }

    public void Blackout(System.Action onFinished)
    {
        // An already opaque image leaves nothing to fade, so the callback runs at once,
        // synchronously.
        if (m_image.color.a == 1f)
        {
            onFinished();
        }
        else
        {
            m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, 0f);
            m_root.SetActive(true);

            var t = m_image.DOFade(1f, 0.2f).SetEase(Ease.OutCirc);

            t.OnComplete(() =>
            {
                onFinished();
            });

            t.Play();
        }
    }

    public void Dismiss(DisposableAction finished = null)
    {
        m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, 1f);

        var t = m_image.DOFade(0f, 0.2f).SetEase(Ease.InCirc);

        t.OnComplete(() =>
        {
            if (finished != null)
            {
                // DisposableAction skips the callback if its owner GameObject was destroyed during
                // the fade.
                finished.Run();
            }
            m_root.SetActive(false);
        });

        t.Play();
    }
}
