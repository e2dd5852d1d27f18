/*
 * Chooses what a matrix shows: range, strategy, or strategy with EV.
 */
namespace Belrirel.Core.SimBrowser;

public enum MatrixDisplayMode
{
    Range,
    Strategy,
    StrategyAndEv
}
