namespace Belrirel.Core.Scoring;

/// <summary>
/// Verdict on one decision. RNG decisions use Brilliant and Best; decisions without RNG use
/// Excellent. Stored as its number and sent as its name.
/// </summary>
public enum DecisionRating
{
    Unrated,
    Brilliant,
    Best,
    Excellent,
    Good,
    Inaccuracy,
    Mistake,
    Blunder
}
