/*
 * Observable Teltetec settings: the animation speed, Normal by default, and whether the full deal
 * is always shown.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Core.Shared;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

public partial class TeltetecSettings : ObservableObject
{
    [ObservableProperty] public partial AnimationSpeed AnimationSpeed { get; set; } = AnimationSpeed.Normal;
    [ObservableProperty] public partial bool AlwaysShowFullDeal { get; set; }
}
