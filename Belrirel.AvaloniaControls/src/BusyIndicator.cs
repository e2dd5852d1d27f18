/*
 * Content control adding one styled IsBusy flag that themes, styles and bindings can read or set.
 */
using Avalonia;
using Avalonia.Controls;

namespace Belrirel.AvaloniaControls;

public class BusyIndicator : ContentControl
{
	public static readonly StyledProperty<bool> IsBusyProperty =
		AvaloniaProperty.Register<BusyIndicator, bool>(nameof(IsBusy));

	public bool IsBusy
	{
		get => GetValue(IsBusyProperty);
		set => SetValue(IsBusyProperty, value);
	}
}
