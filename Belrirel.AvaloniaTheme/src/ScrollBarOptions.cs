using Avalonia;
using Avalonia.Controls;

namespace Belrirel.AvaloniaTheme;

/// <summary>
/// Where a scroll viewer's bars sit relative to its content.
/// </summary>
public enum ScrollBarPlacement
{
    Inset,
    Outside,
    Overlay,
    Left,
}

public static class ScrollBarOptions
{
    /// <summary>
    /// Inherited, so setting it on a list or menu reaches the scroll viewer inside its template.
    /// </summary>
    public static readonly AttachedProperty<ScrollBarPlacement> PlacementProperty =
        AvaloniaProperty.RegisterAttached<Control, ScrollBarPlacement>("Placement", typeof(ScrollBarOptions), inherits: true);

    public static ScrollBarPlacement GetPlacement(Control control) => control.GetValue(PlacementProperty);

    public static void SetPlacement(Control control, ScrollBarPlacement value) => control.SetValue(PlacementProperty, value);
}
