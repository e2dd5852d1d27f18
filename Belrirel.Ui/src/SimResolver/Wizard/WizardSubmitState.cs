using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Features.SimResolver.Wizard;

/// <summary>The review step's solve submission: busy while the request runs, and its error once it was refused.</summary>
public sealed partial class WizardSubmitState : ObservableObject
{
    [ObservableProperty] public partial bool IsBusy { get; set; }
    [ObservableProperty] public partial string? Error { get; set; }
}
