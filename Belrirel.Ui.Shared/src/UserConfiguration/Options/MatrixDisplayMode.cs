/*
 * Chooses what the matrix shows: the range alone, the strategy, or the strategy with EV.
 */
namespace Belrirel.Ui.Shared.UserConfiguration.Options;

public enum MatrixDisplayMode
{
    Range,
    
    Strategy,

    StrategyAndEv
}
