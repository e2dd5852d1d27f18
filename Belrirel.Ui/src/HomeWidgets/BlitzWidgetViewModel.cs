/*
 * View model for a home widget that offers the blitz drill. Two feature flags are read once at
 * construction, so a flag change later is not seen by an existing instance. Availability is
 * recomputed from those flags and from the user's organization membership. Playing the drill sends
 * a navigation request for the blitz screen.
 */
using System.ComponentModel;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared.FeatureFlags;
using CommunityToolkit.Mvvm.Input;

namespace Belrirel.Ui.Features.HomeWidgets;

public partial class BlitzWidgetViewModel : HomeWidgetViewModel
{
    /// <summary>
    /// True only when the blitz flag is on and, if the org-only flag is also on, the user is an
    /// organization member; for example, with both flags on, a non-member gets false.
    /// </summary>
    public bool IsBlitzEnabled => _isBlitzFlagOn && (!_isBlitzOrgOnly || IsOrganizationMember);

    private readonly bool _isBlitzFlagOn;
    private readonly bool _isBlitzOrgOnly;

    public BlitzWidgetViewModel(FeatureFlagService featureFlags)
    {
        _isBlitzFlagOn = featureFlags.IsEnabled("drills.blitz");
        _isBlitzOrgOnly = featureFlags.IsEnabled("drills.blitz.org-only");
    }

    public override System.Threading.Tasks.Task InitializeAsync()
    {
        // There is nothing to load, so the widget is marked ready at once.
        IsInitialized = true;
        return System.Threading.Tasks.Task.CompletedTask;
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        // IsBlitzEnabled is a computed property, so a change in membership has to be re-announced
        // here or bindings would keep the old value.
        if (e.PropertyName == nameof(IsOrganizationMember))
        {
            OnPropertyChanged(nameof(IsBlitzEnabled));
        }
    }

    [RelayCommand]
    void PlayBlitz()
    {
        NavigationRequestMessage.Blitz.Send();
    }
}
