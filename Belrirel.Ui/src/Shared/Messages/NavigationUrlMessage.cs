/*
 * Carries a raw URL string and placement instead of a built route model.
 */
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Shared.Messages;

public record NavigationUrlMessage(string Url, NavigationPlacement Placement, bool PreferExternalWindow = false);
