/*
 * Subclass of TeltetecGameViewModel whose parameterless constructor builds its base by resolving
 * each dependency from the CommunityToolkit default Ioc container, except the messenger, which is
 * the shared WeakReferenceMessenger.Default. After the base constructor has run, it replaces
 * HeroActionOptions with a fixed list of three options, so the view model holds sample data
 * without any caller having to supply it.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Features.Teltetec;

public class DesignTeltetecGameViewModel : TeltetecGameViewModel
{
	/// <summary>
	/// GetRequiredService throws when a service is not registered, so Ioc.Default must already be
	/// configured with every one of these types before this constructor runs.
	/// </summary>
	public DesignTeltetecGameViewModel()
		: base(CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<Belrirel.Ui.Features.Teltetec.Services.TeltetecManager>(), CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<Belrirel.Ui.Utilities.UserSessions.UserSessionManager>(), CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<Belrirel.Ui.Shared.Dialogs.IInteractionService>(), CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<Belrirel.Ui.Utilities.ImageLoader>(), CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<Belrirel.AvaloniaControls.SoundPlayer.ISoundPlayer>(), CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default, CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<Microsoft.Extensions.Logging.ILogger<Belrirel.Ui.Features.Teltetec.TeltetecGameViewModel>>(), CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<Microsoft.Extensions.Logging.ILoggerFactory>(), CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<Belrirel.Ui.Utilities.AvatarService>(), CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<Belrirel.Ui.Features.Teltetec.TeltetecCompleteViewModel>(), CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<Belrirel.Ui.Features.UserLogin.LoginViewModel>(), CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<Belrirel.Ui.Shared.Launcher.ILauncherService>(), CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<Belrirel.Ui.Shared.Analytics.IAnalyticsReporter>(), CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<Belrirel.Ui.Shared.Analytics.IActivityDurationTracker>())
	{
		// Assigned after the base constructor, so this list replaces whatever HeroActionOptions
		// the base may have set.
		base.HeroActionOptions = new global::System.Collections.ObjectModel.ObservableCollection<global::Belrirel.AvaloniaControls.PlayerStrategyOption>
		{
			// One Bet and two Raise entries; each first argument (0, 20, 500) matches the number
			// at the end of its string key.
			new global::Belrirel.AvaloniaControls.PlayerStrategyOption(0f, 1f, 0f, global::Poker.Enums.ActionType.Bet, "r:0:c", "", false),
			new global::Belrirel.AvaloniaControls.PlayerStrategyOption(20f, 1f, 0.2f, global::Poker.Enums.ActionType.Raise, "r:0:b20", "", false),
			new global::Belrirel.AvaloniaControls.PlayerStrategyOption(500f, 1f, 5f, global::Poker.Enums.ActionType.Raise, "r:0:b500", "", false)
		};
	}
}
