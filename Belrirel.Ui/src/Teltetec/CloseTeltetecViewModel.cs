/*
 * Confirmation prompt for leaving a Teltetec. The generated Leave command closes it through
 * TryClose, and ProduceResult supplies true as the request's bool result.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Features.Shared.Messages;

namespace Belrirel.Ui.Features.Teltetec;

public partial class CloseTeltetecViewModel : RequestViewModelBase<bool>
{
    [ObservableProperty] private string _title = "Leave this Teltetec?";
    [ObservableProperty] private string _message = "Partially completed cardles do not count towards your streak. You can return later to resume where you left off.";

    public override bool ProduceResult() => true;

    /// <summary>
    /// RelayCommand generates a LeaveCommand from this async method, so views bind to that command
    /// rather than calling it.
    /// </summary>
    [RelayCommand]
    private async Task Leave()
    {
        await TryClose();
    }
}
