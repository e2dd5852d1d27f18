/*
 * Drives the onboarding startup dialog. Each of the two commands ends by calling TryClose, and
 * ProduceResult always returns true, so the caller learns only that the dialog finished, not which
 * choice was made. The tutorial command first opens an external video link.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Results;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.Utilities;

namespace Belrirel.Ui.Features.Onboarding;

public partial class OnboardingStartupViewModel(
	ILauncherService launcherService) : RequestViewModelBase<bool>
{
	private readonly ILauncherService _launcherService = launcherService;

	public override SkrimAction SkrimAction => SkrimAction.None;

	public override bool ProduceResult()
	{
		return true;
	}

	[RelayCommand]
	private async Task OpenTutorialVideo()
	{
		const string youtubeVideoUrl = "https://youtu.be/gOuqwHSe0mo?si=bfdTL0LHbeuZCqYt";

		// The launch is awaited before closing, so the dialog stays open until the launcher call
		// completes.
		await this._launcherService.LaunchUriAsync(new Uri(youtubeVideoUrl));
		
		await this.TryClose();
	}

	[RelayCommand]
	private async Task SkipTutorial()
	{
		await this.TryClose();
	}
}
