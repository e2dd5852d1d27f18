/*
 * Observable setting for whether animations run; it is on until the user turns it off.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

public partial class AnimationSettings : ObservableObject
{
    [ObservableProperty] public partial bool IsEnabled { get; set; } = true;
}
