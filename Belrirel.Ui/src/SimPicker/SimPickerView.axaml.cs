using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;

namespace Belrirel.Ui.Features.SimPicker;

public partial class SimPickerView : UserControl
{
    /// <summary>
    /// Registered as a styled property so the inner grid can bind its DataContext to Model by
    /// element name.
    /// </summary>
    public static readonly StyledProperty<SimPickerModel?> ModelProperty =
        AvaloniaProperty.Register<SimPickerView, SimPickerModel?>(nameof(Model));

    public SimPickerModel? Model
    {
        get => GetValue(ModelProperty);
        set => SetValue(ModelProperty, value);
    }

    public SimPickerView()
    {
        InitializeComponent();
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);

        // Defer the scroll one pass so the pack list has been laid out before
        // the selected pack gets measured and brought into view.
        Dispatcher.UIThread.Post(ScrollToSelectedPack, DispatcherPriority.Background);
    }

    private void ScrollToSelectedPack()
    {
        var selected = Model?.Packs.FirstOrDefault(row => row.IsSelected);

        // Only the pack list scrolls — it is independent of the filter column,
        // so scrolling it never drags the filters along.
        if (selected is null || PackList.ContainerFromItem(selected) is not { } container
            || container.TranslatePoint(default, PackListArea) is not { } offset)
        {
            return;
        }

        // Measured against PackListArea, the scrolled content, so top is the row's position in the
        // whole list, not within the current viewport.
        var top = offset.Y;
        var height = container.Bounds.Height;
        // Example: top 600, height 60, viewport 400 gives offset 600 - 170 = 430, placing the row
        // at 170–230 in the viewport.
        var viewport = PackScroller.Viewport.Height;

        // Already fits inside the viewport — leave the scroll exactly as it is.
        if (top + height <= viewport)
        {
            return;
        }

        // Otherwise centre it; the ScrollViewer clamps to the real extent, so a
        // row near either end still ends up fully in view.
        PackScroller.Offset = new Vector(0, top - ((viewport - height) / 2));
    }
}
