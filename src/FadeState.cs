/// <summary>
/// Fade and transition phases, with None as the zero default value.
/// </summary>
public enum FadeState
{
    None,
    FadeOut,
    FadeIn,
    TransitionIn,
    TransitionWait,
    TransitionOut,
}
