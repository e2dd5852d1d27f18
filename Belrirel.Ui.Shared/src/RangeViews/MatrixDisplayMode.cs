/*
 * Three matrix display modes with no explicit values, so they number 0 to 2.
 */
namespace Belrirel.Ui.Shared.RangeViews;

public enum MatrixDisplayMode
{
    Range,
    Strategy,
    StrategyAndEv
}
