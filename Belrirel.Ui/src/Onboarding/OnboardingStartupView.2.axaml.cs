/*
 * Code-behind for the onboarding start screen that routes pointer presses on the tutorial links to
 * the view model's async commands.
 */
using Avalonia.Controls;
using Avalonia.Input;

namespace Belrirel.Ui.Features.Onboarding;

public partial class OnboardingStartupView : UserControl
{
    public OnboardingStartupView()
    {
        InitializeComponent();
    }

    private async void OnOpenTutorialVideoPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        try
        {
            if (DataContext is OnboardingStartupViewModel viewModel)
            {
                await viewModel.OpenTutorialVideoCommand.ExecuteAsync(null);
            }
        }
        finally
        {
            // Set in finally, so the press is consumed even when the command throws or the
            // DataContext is of another type.
            e.Handled = true;
        }
    }

    private async void OnSkipTutorialPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        try
        {
            if (DataContext is OnboardingStartupViewModel viewModel)
            {
                await viewModel.SkipTutorialCommand.ExecuteAsync(null);
            }
        }
        finally
        {
            e.Handled = true;
        }
    }
}
