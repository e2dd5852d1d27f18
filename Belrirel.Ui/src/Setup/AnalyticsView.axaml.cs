/*
 * Code-behind for the analytics consent step that forwards presses on the privacy policy link to
 * the view model's command.
 */
using Avalonia.Controls;
using Avalonia.Input;

namespace Belrirel.Ui.Features.Setup;

public partial class AnalyticsView : UserControl
{
    public AnalyticsView()
    {
        InitializeComponent();
    }

    private async void OnOpenPrivacyPolicyPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        if (DataContext is AnalyticsViewModel viewModel)
        {
            await viewModel.OpenPrivacyPolicyCommand.ExecuteAsync(null);
        }
    }
}
