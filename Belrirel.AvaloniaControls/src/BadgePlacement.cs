namespace Belrirel.AvaloniaControls;

/// <summary>Where a badge sits on the element it decorates.</summary>
public enum BadgePlacement
{
    TopLeft,
    Top,
    TopRight,
    Left,
    Center,
    Right,
    BottomLeft,
    Bottom,
    BottomRight,
    Inside
}
