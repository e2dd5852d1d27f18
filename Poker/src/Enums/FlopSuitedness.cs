namespace Poker.Enums;

/// <summary>
/// Suit pattern of a flop sorted high to low: S marks the shared suit, X, Y and Z other suits.
/// </summary>
public enum FlopSuitedness
{
    SSS,
    SSX,
    SXS,
    XSS,
    XYZ,
}
