/*
 * Holds every user preference as one observable object: flat properties for display, login and
 * launch state, plus nested settings groups that each start as a fresh instance, so none begin
 * null. Properties marked ObservableProperty raise change notifications through the toolkit's
 * generated code. LocalRevisionNumber and Version are plain properties, so changing them notifies
 * nothing. This whole object is what the storage classes serialize and reload, and what UserConfig
 * exposes as the current settings.
 */
using CommunityToolkit.Mvvm.ComponentModel;

using Belrirel.Core.Shared;
using Belrirel.Ui.Shared.UserConfiguration.Configs;
using Belrirel.Ui.Shared.UserConfiguration.Options;

namespace Belrirel.Ui.Shared.Configs;

/// <summary>
/// Represents user-specific settings and preferences.
/// </summary>
public partial class UserSettings : ObservableObject
{

	 [ObservableProperty] public partial RngMode RngMode { get; set; } = RngMode.HigherIsAggressive;

	 [ObservableProperty] public partial BetSizeDisplayMode BetSizeDisplayMode { get; set; } = BetSizeDisplayMode.PercentOfPot;

	/// <summary>
	/// Has no initializer, so a new instance starts at the enum's default value.
	/// </summary>
	[ObservableProperty] public partial CardRendererKind CardStyle { get; set; }

	/// <summary>
	/// When set, clicking a bet-size button also submits the bet; otherwise it only selects the size.
	/// </summary>
	[ObservableProperty] public partial bool ClickingBetSizeSubmitsBet { get; set; }

	/// <summary>
	/// Not observable; starts at zero on a freshly created instance.
	/// </summary>
	public long LocalRevisionNumber { get; set; } = 0;

	/// <summary>
	/// Nullable, so it stays null on a freshly created instance until something assigns it.
	/// </summary>
	[ObservableProperty] public partial Guid? PreviousSimLibraryId { get; set; }

	[ObservableProperty] public partial Guid? PreviousPokerSimId { get; set; }

	/// <summary>
	/// Starts true, so the default settings that UserConfig creates when nothing is stored report a
	/// first launch.
	/// </summary>
	[ObservableProperty] public partial bool IsFirstLaunch { get; set; } = true;

	[ObservableProperty] public partial string? LastEmailUsedForLogin { get; set; }

	/// <summary>
	/// A plain property defaulting to 7; assigning it raises no change notification.
	/// </summary>
	public int Version { get; set; } = 7;

	// Local Solver Settings
	[ObservableProperty] public partial LocalSolverSettings LocalSolver { get; set; } = new();

	// Color Settings
	[ObservableProperty] public partial ColorSettings Colors { get; set; } = new();

	// Browser Settings
	[ObservableProperty] public partial BrowserSettings Browser { get; set; } = new();

	// Drill Settings
	[ObservableProperty] public partial DrillSettings Drills { get; set; } = new();

	// Teltetec Settings
	[ObservableProperty] public partial TeltetecSettings Teltetec { get; set; } = new();

	// Animation Settings
	[ObservableProperty] public partial AnimationSettings Animation { get; set; } = new();

	// Sound Settings
	[ObservableProperty] public partial SoundSettings Sound { get; set; } = new();

	// Player Insights Settings
	[ObservableProperty] public partial PlayerInsightsSettings PlayerInsights { get; set; } = new();

	// Report Settings
	[ObservableProperty] public partial ReportSettings Reports { get; set; } = new();

	// Server Settings
	[ObservableProperty] public partial ServerSettings Server { get; set; } = new();

	// Experimental Settings
	[ObservableProperty] public partial ExperimentalSettings Experimental { get; set; } = new();

	[ObservableProperty] public partial FeatureFlagOverrides FeatureFlags { get; set; } = new();

	[ObservableProperty] public partial OnboardingSettings Onboarding { get; set; } = new();

	[ObservableProperty] public partial PaywallSettings Paywall { get; set; } = new();
}
