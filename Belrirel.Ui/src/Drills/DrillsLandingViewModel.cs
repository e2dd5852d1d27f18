using System.ComponentModel;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared.FeatureFlags;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Utilities.UserSessions;
using CommunityToolkit.Mvvm.Input;

namespace Belrirel.Ui.Features.Drills;

/// <summary>
/// The drills section's landing page (route "drills"): one card per drill mode, each opening its
/// own route.
/// </summary>
[PageRoute("drills", typeof(RouteState), typeof(DrillsLandingView))]
public partial class DrillsLandingViewModel : PageViewModelBase
{
    private readonly UserSessionManager _userSessionManager;
    private readonly bool _isBlitzFlagOn;
    private readonly bool _isBlitzOrgOnly;

    public DrillsLandingViewModel(FeatureFlagService featureFlags, UserSessionManager userSessionManager)
    {
        _userSessionManager = userSessionManager;
        // Read once, as the Blitz home widget does.
        _isBlitzFlagOn = featureFlags.IsEnabled("drills.blitz");
        _isBlitzOrgOnly = featureFlags.IsEnabled("drills.blitz.org-only");
    }

    public bool IsPro => _userSessionManager.HasValidSubscription();

    /// <summary>
    /// The org-only flag narrows the main flag to organization members.
    /// </summary>
    public bool IsBlitzAvailable => _isBlitzFlagOn && (!_isBlitzOrgOnly || IsOrganizationMember);

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.PropertyName == nameof(IsOrganizationMember))
            OnPropertyChanged(nameof(IsBlitzAvailable));
    }

    [RelayCommand]
    private void NavigateToLeaderboardDrills() => NavigationRequestMessage.LeaderboardDrills().Send();

    [RelayCommand]
    private void NavigateToCustomDrills() => NavigationRequestMessage.CustomDrillsLanding.Send();

    [RelayCommand]
    private void NavigateToPreflopTrainer() => NavigationRequestMessage.PreflopTrainer.Send();

    [RelayCommand]
    private void NavigateToBlitz() => NavigationRequestMessage.Blitz.Send();
}
