/*
 * Chooses whether bet sizes show in Bbs, as a percent of pot, or in chips.
 */
namespace Belrirel.Ui.Shared.UserConfiguration.Options;

public enum BetSizeDisplayMode
{
    Bbs,

    PercentOfPot,

    Chips
}
