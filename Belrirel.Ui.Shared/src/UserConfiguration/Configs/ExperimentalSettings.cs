/*
 * Holds one observable toggle for player insights, on by default, with change notification
 * generated by the MVVM toolkit.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

public partial class ExperimentalSettings() : ObservableObject
{
    [ObservableProperty]
    public partial bool ArePlayerInsightsEnabled { get; set; } = true;
}
