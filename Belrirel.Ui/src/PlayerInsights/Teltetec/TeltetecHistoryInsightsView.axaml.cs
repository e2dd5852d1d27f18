/*
 * Code-behind that passes a clicked day row to the view model's open-day command.
 */
using System.Runtime.CompilerServices;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Belrirel.Ui.Features.PlayerInsights.Teltetec;

public partial class TeltetecHistoryInsightsView : UserControl
{
    public TeltetecHistoryInsightsView()
    {
        InitializeComponent();
    }

    private void OnOpenDayClick(object? sender, RoutedEventArgs e)
    {
        if (sender is not Control control)
        {
            return;
        }

        // The clicked control's DataContext is the row it shows, and any other type or null ends
        // the handler silently.
        if (control.DataContext is not TeltetecDayRowViewModel row)
        {
            return;
        }

        if (DataContext is not TeltetecHistoryInsightsViewModel viewModel)
        {
            return;
        }

        // The row itself is passed as the command parameter.
        viewModel.OpenDayCommand.Execute(row);
    }
}
