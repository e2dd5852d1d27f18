/*
 * Code-behind for the welcome step that sends pointer presses on browse and login to the view
 * model's commands.
 */
using Avalonia.Controls;
using Avalonia.Input;

namespace Belrirel.Ui.Features.Setup;

public partial class WelcomeView : UserControl
{
    public WelcomeView()
    {
        InitializeComponent();
    }

    private void OnBrowsePointerPressed(object? sender, PointerPressedEventArgs e)
    {
        if (DataContext is WelcomeViewModel viewModel)
        {
            // Browse calls Execute without awaiting, while login awaits ExecuteAsync.
            viewModel.BrowseCommand.Execute(null);
        }
    }

    private async void OnLoginPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        if (DataContext is WelcomeViewModel viewModel)
        {
            await viewModel.LoginCommand.ExecuteAsync(null);
        }
    }
}
