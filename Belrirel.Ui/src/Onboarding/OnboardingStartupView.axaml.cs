/*
 * Code-behind for the onboarding startup dialog content; the constructor only loads the layout
 * defined in markup.
 */
using Avalonia.Controls.Presenters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Onboarding;

public partial class OnboardingStartupView : DialogContent
{
	public OnboardingStartupView()
	{
		InitializeComponent();
	}
}
