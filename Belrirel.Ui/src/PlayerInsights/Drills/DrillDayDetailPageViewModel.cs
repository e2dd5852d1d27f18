/*
 * Holds a drill day's detail view model for a page, with a command for navigating back.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public partial class DrillDayDetailPageViewModel : ObservableObject
{
    [ObservableProperty] private DrillDayDetailViewModel? detail;

    public IRelayCommand NavigateBackCommand { get; }
}
