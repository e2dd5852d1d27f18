using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

/// <summary>
/// Settings for sound effects feature.
/// </summary>
public partial class SoundSettings : ObservableObject
{
    /// <summary>
    /// Volume level for sound effects (0-100)
    /// </summary>
    [ObservableProperty] public partial int Volume { get; set; } = 70;

    /// <summary>
    /// Whether sound effects are enabled
    /// </summary>
    [ObservableProperty] public partial bool IsEnabled { get; set; } = true;
}
