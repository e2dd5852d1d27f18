/*
 * Whether a view-model navigation message asks to open or to close.
 */
namespace Belrirel.Ui.Features.Shared.Messages;

public enum VmNavigationRequestType
{
	Open,
	Close

}
