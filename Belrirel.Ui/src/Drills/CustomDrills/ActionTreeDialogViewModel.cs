/*
 * Dialog view model that holds the shared custom drill setup state and always reports true as its
 * result.
 */
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

/// <summary>Drives the custom drill action-tree dialog.</summary>
public sealed partial class ActionTreeDialogViewModel : RequestViewModelBase<bool>
{
    public ActionTreeDialogViewModel(CustomDrillSetupState setup)
    {
        Setup = setup;
        Title = "Build the action";
    }

    public CustomDrillSetupState Setup { get; }

    public override bool ProduceResult() => true;

    /// <summary>
    /// Generates a bindable command for ResetAll, which sets the node id on the shared Setup back
    /// to "r:0".
    /// </summary>
    [RelayCommand]
    private void ResetAll() => Setup.CustomNodeId = "r:0";
}
