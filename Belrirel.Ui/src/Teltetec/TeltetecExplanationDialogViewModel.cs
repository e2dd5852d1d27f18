/*
 * Wraps a Teltetec decision for display in a side-panel dialog. ShowAsync awaits the request and
 * discards its result, and the dialog always produces true.
 */
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Shared.Dialogs;

namespace Belrirel.Ui.Features.Teltetec;

public sealed class TeltetecExplanationDialogViewModel(TeltetecDecisionViewModel decision) : RequestViewModelBase<bool>
{
    public TeltetecDecisionViewModel Decision { get; } = decision;

    public static async Task ShowAsync(IInteractionService interactionService, TeltetecDecisionViewModel decision)
    {
        _ = await interactionService.RequestAsync(new TeltetecExplanationDialogViewModel(decision), DialogPlacements.SidePanel);
    }

    public override bool ProduceResult() => true;
}
