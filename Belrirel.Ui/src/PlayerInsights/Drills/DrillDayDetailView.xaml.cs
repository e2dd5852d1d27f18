using Avalonia.Controls;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// Training-day detail.
/// </summary>
public partial class DrillDayDetailView : UserControl
{
    public DrillDayDetailView()
    {
        // Loads the XAML layout; named controls exist only after this runs.
        InitializeComponent();
    }

    // A hand row opens its decisions through the row's OpenDecisions callback.
    private void OnHandRowClick(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        => ((sender as Control)?.DataContext as DrillDayDetailRowViewModel)?.OpenDecisions?.Invoke();
}
