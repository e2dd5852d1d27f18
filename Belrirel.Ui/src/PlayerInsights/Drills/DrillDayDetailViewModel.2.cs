/*
 * Gives the day detail view model a plain, settable title.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public class DrillDayDetailViewModel : ObservableObject
{
    public string Title { get; set; }
}
