/*
 * Holds user settings for locally installed solvers: two executable paths, the chosen
 * recalculation configuration, per-street forcing flags, accuracy and time limits, and last-used
 * sim folders. Each property is a partial whose body the MVVM toolkit generates to raise change
 * notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

public partial class LocalSolverSettings() : ObservableObject
{
    [ObservableProperty]
    public partial string PioSolverPath { get; set; } = "";

    [ObservableProperty]
    public partial string JesolverPath { get; set; } = "";

    [ObservableProperty]
    public partial Guid SelectedRecalcConfigId { get; set; } = Guid.Empty;

    [ObservableProperty]
    public partial bool IsForcingTurnRecalc { get; set; } = false;

    [ObservableProperty]
    public partial bool IsForcingRiverRecalc { get; set; } = false;

    /// <summary>
    /// This property and the three after it have no initializer, so accuracy and seconds start at 0
    /// until set.
    /// </summary>
    [ObservableProperty]
    public partial float RecalcTurnAccuracy { get; set; }

    [ObservableProperty]
    public partial float RecalcRiverAccuracy { get; set; }

    [ObservableProperty]
    public partial int RecalcTurnSeconds { get; set; }

    [ObservableProperty]
    public partial int RecalcRiverSeconds { get; set; }

    [ObservableProperty]
    public partial string LastPreflopSimDirectory { get; set; } = "";

    [ObservableProperty]
    public partial string LastPostflopSimDirectory { get; set; } = "";
}
