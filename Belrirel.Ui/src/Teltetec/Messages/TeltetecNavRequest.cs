/*
 * Asks for a view model to be navigated, opening by default.
 */
using Belrirel.Ui.Features.Shared.Messages;

namespace Belrirel.Ui.Features.Teltetec.Messages;

public record TeltetecNavRequest(ViewModelBase ViewModel, VmNavigationRequestType RequestType = VmNavigationRequestType.Open);
