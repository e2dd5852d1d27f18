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

	 /// <summary>
	 /// Plain auto-properties such as LocalRevisionNumber and Version raise no PropertyChanged when
	 /// they are set, unlike the generated properties.
	 /// </summary>
	 [ObservableProperty] private RngMode _RngMode = RngMode.Standard;

	 [ObservableProperty] private BetSizeDisplayMode _BetSizeDisplayMode = BetSizeDisplayMode.PercentOfPot;

	[ObservableProperty] private CardRendererKind _CardStyle;

	public long LocalRevisionNumber { get; set; } = 0;

	[ObservableProperty] private Guid? _PreviousSimLibraryId;

	[ObservableProperty] private Guid? _PreviousPokerSimId;

	/// <summary>
	/// A new instance is created whenever no settings load, including a missing or corrupt file, so
	/// those cases count as a first launch.
	/// </summary>
	[ObservableProperty] private bool _IsFirstLaunch = true;

	[ObservableProperty] private string? _LastEmailUsedForLogin;

	public int Version { get; set; } = 7;

	// Local Solver Settings
	[ObservableProperty] private LocalSolverSettings _LocalSolver = new();

	// Color Settings
	[ObservableProperty] private ColorSettings _Colors = new();

	// Browser Settings
	[ObservableProperty] private BrowserSettings _Browser = new();

	// Drill Settings
	[ObservableProperty] private DrillSettings _Drills = new();

	// Teltetec Settings
	[ObservableProperty] private TeltetecSettings _Teltetec = new();

	// Animation Settings
	[ObservableProperty] private AnimationSettings _Animation = new();

	// Sound Settings
	[ObservableProperty] private SoundSettings _Sound = new();

	// Player Insights Settings
	[ObservableProperty] private PlayerInsightsSettings _PlayerInsights = new();

	// Report Settings
	[ObservableProperty] private ReportSettings _Reports = new();

	// Server Settings
	[ObservableProperty] private ServerSettings _Server = new();

	// Experimental Settings
	[ObservableProperty] private ExperimentalSettings _Experimental = new();

	/// <summary>
	/// Each section object is made per instance. Only replacing a whole section raises
	/// PropertyChanged here; edits inside a section are not reported by this class.
	/// </summary>
	[ObservableProperty] private FeatureFlagOverrides _FeatureFlags = new();

	[ObservableProperty] private OnboardingSettings _Onboarding = new();

	[ObservableProperty] private PaywallSettings _Paywall = new();
}
