/*
 * Dialog content whose controls come from the paired XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Teltetec;

public partial class TeltetecCompleteView : DialogContent
{
	public TeltetecCompleteView()
	{
		// Builds the XAML-declared controls for this view.
		InitializeComponent();
	}
}
