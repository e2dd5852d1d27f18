/*
 * Implemented by items that can be closed at once through ForceClose.
 */
namespace Belrirel.Ui.Features.Shared;

public interface IForceCloseable
{
	void ForceClose();
}
