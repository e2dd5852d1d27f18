/*
 * Three ways to set the height of a range display: actual, normalized or full height.
 */
using System.Text.Json.Serialization;

namespace Belrirel.AvaloniaControls.RangeViews;

public enum RangeDisplayHeight
{
    Actual,
    Normalized,
    FullHeight
}
