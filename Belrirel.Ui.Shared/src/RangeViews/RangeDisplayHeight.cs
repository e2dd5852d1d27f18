/*
 * Three range height modes, implicitly numbered 0 through 2 in declared order.
 */
namespace Belrirel.Ui.Shared.RangeViews;

public enum RangeDisplayHeight
{
    Actual,
    Normalized,
    FullHeight,
}
