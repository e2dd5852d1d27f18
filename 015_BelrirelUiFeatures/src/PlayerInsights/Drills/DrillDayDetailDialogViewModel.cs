using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public partial class DrillDayDetailDialogViewModel : ObservableObject
{
    /// <summary>
    /// Null when no day detail is set; bindings must tolerate that.
    /// </summary>
    [ObservableProperty] private DrillDayDetailViewModel? detail;
}
