using System;

namespace Belrirel.AvaloniaControls
{
	/// <summary>
	/// Carries a navigation target through the toast presenter.
	/// </summary>
	public record ToastUriMessage(Uri Uri);
}
