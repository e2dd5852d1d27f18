using R3;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public partial class CustomDrillSetupState
{
    /// <summary>
    /// Subscribe all bindings
    /// </summary>
    private CompositeDisposable? _subscriptions = new();
}
