namespace Belrirel.AvaloniaControls;

/// <summary>The edges of a control that take the viewport's safe-area insets.</summary>
[Flags]
public enum ViewportInsetEdges
{
    None = 0,
    Left = 1,
    Top = 2,
    Right = 4,
    Bottom = 8
}
