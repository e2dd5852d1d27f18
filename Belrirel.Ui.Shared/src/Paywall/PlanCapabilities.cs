namespace Belrirel.Ui.Shared.Paywall;

/// <summary>
/// The capability keys the shells gate against, so a locked surface and the catalog read the same
/// string and a rename cannot drift between them.
/// </summary>
public static class PlanCapabilities
{
  /// <summary>
  /// Lookups compare these ordinally, so each must match the catalog key exactly, case included.
  /// </summary>
  public const string PostflopSimBrowserDaily = "sims.postflop.sim-browser.daily";
  public const string PostflopCustomDrillsDaily = "sims.postflop.custom-drills.daily";
  public const string LeaderboardDrillsDaily = "drills.leaderboard.daily";
  /// <summary>
  /// ForReason has no arm for the Teltetec keys; its default gives null for every reason it does not
  /// list.
  /// </summary>
  public const string TeltetecArchive = "teltetec.archive";
  public const string TeltetecStreakRecovery = "teltetec.streak-recovery";
  public const string AggregatedReportsDaily = "reports.aggregated.daily";
  public const string FlopSolvesDaily = "solver.flops.daily";

  /// <summary>
  /// The capability a paywall reason gates on, for a paywall that had no refusal to draw on;
  /// null where no single key covers the reason.
  /// </summary>
  public static string? ForReason( PaywallReason reason ) => reason switch
  {
    PaywallReason.SimBrowser => PostflopSimBrowserDaily,
    PaywallReason.CustomDrills => PostflopCustomDrillsDaily,
    PaywallReason.LeaderboardDrills => LeaderboardDrillsDaily,
    PaywallReason.AggregatedReports => AggregatedReportsDaily,
    PaywallReason.SimResolver => FlopSolvesDaily,
    _ => null
  };
}
