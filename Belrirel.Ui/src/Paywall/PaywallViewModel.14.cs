/*
 * Paywall view model holding the plan options, the active free-trial variant and a showcase expand
 * toggle. Closing navigates back through the shell navigation service supplied at construction,
 * along with the player id.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Shell;

namespace Belrirel.Ui.Features.Paywall;

public sealed partial class PaywallViewModel : ObservableObject
{
    private readonly IShellNavigationService _navigation;
    private readonly Guid _playerId;

    public PaywallViewModel(IShellNavigationService navigation, Guid playerId)
    {
        _navigation = navigation;
        _playerId = playerId;
    }

    /// <summary>
    /// Currently active free-trial variant.
    /// </summary>
    [ObservableProperty]
    public partial FreeTrialVariant CurrentFreeTrialVariant { get; private set; } = FreeTrialVariant.Off;

    /// <summary>
    /// Keeps one collection instance for its lifetime, so bindings follow adds and removes rather
    /// than a replacement.
    /// </summary>
    public ObservableCollection<PlanOptionItem> PlanOptions { get; } = [];

    [ObservableProperty]
    public partial bool IsShowcaseExpanded { get; set; }

    [RelayCommand]
    private void ToggleShowcase()
    {
        IsShowcaseExpanded = !IsShowcaseExpanded;
    }

    /// <summary>
    /// True when there are plan options to show.
    /// </summary>
    public bool ShowPlanSelectionContent => PlanOptions.Count > 0;

    /// <summary>
    /// Blocks a second close while the first back navigation is still being awaited, so repeated
    /// taps don't navigate back twice.
    /// </summary>
    [RelayCommand(AllowConcurrentExecutions = false)]
    private async Task CloseAsync()
    {
        await _navigation.NavigateBackAsync();
    }
}
