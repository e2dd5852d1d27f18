/*
 * Immutable message whose single flag tells whether the nav bar is showing.
 */
namespace Belrirel.Ui.Features.Shared.Messages;

public record NavBarVisibilityMessage(bool IsShowing);
