/*
 * Speeds for playing animations, including an instant mode.
 */
namespace Belrirel.Core.Shared;

public enum AnimationSpeed
{
    Normal,
    Fast,
    Ultra,
    Instant,
    FastWithPauseBeforeAggression
}
