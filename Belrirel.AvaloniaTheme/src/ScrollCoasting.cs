using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;

namespace Belrirel.AvaloniaTheme;

/// <summary>
/// Tells a tap that only stops a coasting (still scrolling) list apart from a real tap on a row.
/// </summary>
public static class ScrollCoasting
{
    /// <summary>
    /// A scroll viewer that moved this recently, with no finger on it, counts as coasting.
    /// </summary>
    private static readonly TimeSpan CoastWindow = TimeSpan.FromMilliseconds(100);

    private static readonly AttachedProperty<long> LastScrollTicksProperty =
        AvaloniaProperty.RegisterAttached<ScrollViewer, long>("LastScrollTicks", typeof(ScrollCoasting));

    private static readonly AttachedProperty<bool> PressStoppedCoastingProperty =
        AvaloniaProperty.RegisterAttached<Control, bool>("PressStoppedCoasting", typeof(ScrollCoasting));

    static ScrollCoasting()
    {
        ScrollViewer.ScrollChangedEvent.AddClassHandler<ScrollViewer>((viewer, _) =>
            viewer.SetValue(LastScrollTicksProperty, Environment.TickCount64));
    }

    public static bool IsCoasting(Visual visual)
    {
        var now = Environment.TickCount64;
        return visual.GetSelfAndVisualAncestors().OfType<ScrollViewer>()
            .Any(viewer => now - viewer.GetValue(LastScrollTicksProperty) < CoastWindow.TotalMilliseconds);
    }

    /// <summary>
    /// Calls handler on taps of control, except the tap whose press landed while the list coasted.
    /// </summary>
    public static void AddTappedHandler(Control control, EventHandler<TappedEventArgs> handler)
    {
        control.AddHandler(InputElement.PointerPressedEvent,
            (_, e) => control.SetValue(PressStoppedCoastingProperty, IsCoasting(control)),
            RoutingStrategies.Tunnel, handledEventsToo: true);
        control.AddHandler(InputElement.TappedEvent, (sender, e) =>
        {
            if (!control.GetValue(PressStoppedCoastingProperty))
            {
                handler(sender, e);
            }
        });
    }
}
