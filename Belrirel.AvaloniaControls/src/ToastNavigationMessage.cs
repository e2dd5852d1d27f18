using System;

namespace Belrirel.AvaloniaControls
{
	/// <summary>
	/// Carries a navigation target through the toast presenter, together with
	/// where it should be placed and whether an external window is preferred.
	/// </summary>
	public record ToastNavigationMessage(Uri Uri,
		NavigationPlacement Placement = NavigationPlacement.ReplaceHistory,
		bool PreferExternalWindow = false);
}
