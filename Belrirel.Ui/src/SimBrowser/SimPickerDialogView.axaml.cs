using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Shared.Dialogs;

namespace Belrirel.Ui.Features.SimBrowser;
public partial class SimPickerDialogView:UserControl
{
/// <summary>
/// Space kept clear of the host edges; hosts smaller than this clamp the popup to zero, never
/// negative.
/// </summary>
private const double PopupInset = 32;
/// <summary>
/// Fit-within converter: the popup is capped at <paramref name="cap"/>, shrinking only when the
/// host is smaller than cap + inset (a window at least this large shows the full popup).
/// eg FitWithin(1080) ⇒ 1080 on a 1920-wide host, and 668 on a 700-wide host.
/// </summary>
private static FuncValueConverter<double, double> FitWithin(double cap) =>
new(hostSize => Math.Clamp(hostSize - PopupInset, 0, cap));
/// <summary>
/// Referenced by the XAML style for centred dialogs, which feeds it the DialogHost bounds.
/// </summary>
public static IValueConverter PopupWidth { get; } = FitWithin(1080);
public static IValueConverter PopupHeight { get; } = FitWithin(860);
public SimPickerDialogView()
{
InitializeComponent();
}
}
