/*
 * Code-behind for the paywall that maps pointer presses to the view model's next and back
 * commands.
 */
using Avalonia.Controls;
using Avalonia.Input;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    public PaywallView()
    {
        InitializeComponent();
    }

    private async void OnMakeSelectionPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        if (DataContext is PaywallViewModel viewModel)
        {
            await viewModel.GoNextCommand.ExecuteAsync(null);
        }
    }

    /// <summary>
    /// The skip press runs GoBackCommand; there is no separate skip command.
    /// </summary>
    private async void OnSkipPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        if (DataContext is PaywallViewModel viewModel)
        {
            await viewModel.GoBackCommand.ExecuteAsync(null);
        }
    }
}
