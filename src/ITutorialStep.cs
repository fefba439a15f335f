using UnityEngine;

/// <summary>
/// One step of the tutorial: the text and tip TutorialView shows, and the clip that plays while the
/// step is shown.
/// </summary>
public abstract class ITutorialStep : MonoBehaviour
{
    public abstract string Text { get; }

    public abstract string Tip { get; }

    public abstract void Enable();

    public abstract void Disable();
}
