/*
 * Animation speed choices, including an instant mode and a fast mode that pauses before
 * aggression.
 */
namespace Belrirel.Ui.Shared.UserConfiguration.Options;

public enum AnimationSpeed
{
    Normal,

    Fast,

    Ultra,

    Instant,

    FastWithPauseBeforeAggression
}
