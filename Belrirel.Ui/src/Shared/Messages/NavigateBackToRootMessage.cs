/*
 * Empty record returned by NavigationRequestMessage.Home; it has no Send helper.
 */
namespace Belrirel.Ui.Features.Shared.Messages;

public record NavigateBackToRootMessage;
