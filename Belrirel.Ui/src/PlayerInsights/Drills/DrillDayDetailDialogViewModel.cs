/*
 * Shows one drill day's detail in a side-panel dialog, loading the day's data after the dialog
 * opens and returning once it closes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Shared.Dialogs;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public partial class DrillDayDetailDialogViewModel : RequestViewModelBase<bool>
{
    [ObservableProperty] private DrillDayDetailViewModel? detail;

    /// <summary>Opens one day's detail in the side drawer and loads the day while it shows.</summary>
    public static async Task ShowAsync(IInteractionService interactionService, IDrillInsightsService insightsService, DrillDayRowViewModel row)
    {
        var dialog = new DrillDayDetailDialogViewModel { Title = row.DateLabel, Detail = new DrillDayDetailViewModel(insightsService) };
        // Started but not awaited yet, so the load below runs while the dialog is already showing.
        var request = interactionService.RequestAsync(dialog, DialogPlacements.SidePanel);
        await dialog.Detail.LoadAsync(row.Date);
        await request;
    }

    /// <summary>
    /// No choice to report; the result is always true.
    /// </summary>
    public override bool ProduceResult() => true;
}
