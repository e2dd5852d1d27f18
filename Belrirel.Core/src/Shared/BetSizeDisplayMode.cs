/*
 * Units for showing bet sizes: Bbs, percent of pot, or chips.
 */
namespace Belrirel.Core.Shared;

public enum BetSizeDisplayMode
{
    Bbs,
    PercentOfPot,
    Chips
}
