using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Teltetec;

public class TeltetecCompleteView : DialogContent
{
	public TeltetecCompleteView()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Passing false skips loading the markup, leaving the dialog empty.
	/// </summary>
	public void InitializeComponent(bool loadXaml = true)
	{
		if (loadXaml)
		{
			AvaloniaXamlLoader.Load(this);
		}
	}
}
