/*
 * Backs the welcome step; each command runs its callback and then reports Browse or Login through
 * OutcomeRequested.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Belrirel.Ui.Features.Setup;

public sealed partial class WelcomeViewModel : ObservableObject, ISetupStepViewModel
{
    private readonly Action _goToNextStep;
    private readonly Func<Task> _browseAsync;
    private readonly Func<Task> _loginAsync;

    /// <summary>
    /// Arguments follow the public order: browse callback, next step, login request.
    /// </summary>
    private WelcomeViewModel()
        : this(async () => await Task.CompletedTask, () => { }, () => { })
    {
    }

    public WelcomeViewModel(
        Func<Task> browseAsync,
        Action goToNextStep,
        Action loginRequested)
    {
        _browseAsync = browseAsync;
        // The combined step always runs the login request before advancing.
        _goToNextStep = () =>
        {
            loginRequested();
            goToNextStep();
        };
        // Login only raises the request callback; it does not advance the step itself.
        _loginAsync = async () =>
        {
            loginRequested();
            await Task.CompletedTask;
        };
    }

    public event Action<WelcomeOutcome>? OutcomeRequested;

    public bool AllowsBackNavigation => false;

    [RelayCommand]
    private async Task BrowseAsync()
    {
        await _browseAsync();
        OutcomeRequested?.Invoke(WelcomeOutcome.Browse);
    }

    [RelayCommand]
    private async Task LoginAsync()
    {
        await _loginAsync();
        OutcomeRequested?.Invoke(WelcomeOutcome.Login);
    }
}
