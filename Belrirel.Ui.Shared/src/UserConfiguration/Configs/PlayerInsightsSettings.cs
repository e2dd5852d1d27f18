using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

/// <summary>
/// The insights date range; the custom bounds are read only for the Custom preset.
/// </summary>
public partial class PlayerInsightsSettings : ObservableObject
{
    [ObservableProperty] public partial InsightsDateRangePreset DateRangePreset { get; set; } = InsightsDateRangePreset.Last30Days;
    [ObservableProperty] public partial DateTime CustomRangeStart { get; set; } = DateTime.Today.AddDays(-29);
    [ObservableProperty] public partial DateTime CustomRangeEnd { get; set; } = DateTime.Today;
}
