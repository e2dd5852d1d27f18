/*
 * Backs a pause dialog whose chosen decision becomes the request's result. Each command first
 * writes the pause-after-every-hand toggle back to user settings if it has changed, then records
 * its decision and closes the dialog. ProduceResult returns that recorded decision, which defaults
 * to playing the next hand if the dialog closes without a command.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Shared.UserConfiguration;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillPausedViewModel : RequestViewModelBase<DrillPauseDecision>
{
    /// <summary>
    /// Starts from the saved setting, and the user's edits stay local until a command synchronizes
    /// them.
    /// </summary>
    [ObservableProperty] private bool _pauseAfterEveryHand;

    public DrillPausedViewModel(DrillPauseReason reason, decimal? handEvDiff)
    {
        PauseReason = reason;
        HandEvDiff = handEvDiff;
        PauseAfterEveryHand = UserConfig.Settings.Drills.PauseAfterHands;
    }

    public DrillPauseReason PauseReason { get; init; }
    public decimal? HandEvDiff { get; init; }
    
    /// <summary>
    /// Any other reason yields null, so no message text is produced.
    /// </summary>
    public string? PauseMessage => PauseReason switch
    {
        DrillPauseReason.RequestedSitOut => "You are now sitting out",
        DrillPauseReason.PlayerTimeout => "Time's up! Try the next drill.",
        DrillPauseReason.EndOfSession => "Session has ended.",
        _ => null
    };
    
    private DrillPauseDecision _result = DrillPauseDecision.PlayNextHand;
    
    [RelayCommand]
    private async Task EndSession()
    {
        await SynchronizeSettings();
        _result = DrillPauseDecision.EndSession;
        await TryClose();
    }

    [RelayCommand]
    private async Task ReviewHands()
    {
        await SynchronizeSettings();
        _result = DrillPauseDecision.ReviewHands;
        await TryClose();
    }
    
    [RelayCommand]
    private async Task PlayNextHand()
    {
        await SynchronizeSettings();
        _result = DrillPauseDecision.PlayNextHand;
        await TryClose();
    }

    private async Task SynchronizeSettings()
    {
        // Saves only when the toggle differs, so an unchanged setting causes no write.
        if (PauseAfterEveryHand != UserConfig.Settings.Drills.PauseAfterHands)
        {
            UserConfig.Settings.Drills.PauseAfterHands = PauseAfterEveryHand;
            await UserConfig.SaveSettings();
        }
    }

    public override DrillPauseDecision ProduceResult()
    {
        return _result;
    }
}
