/*
 * Holds user settings for local solver paths, forced turn and river recalculation and last-used
 * sim folders, with each field turned into a change-notifying public property by the toolkit's
 * source generator.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

public partial class LocalSolverSettings : ObservableObject
{
    /// <summary>
    /// Paths start as empty strings, not null.
    /// </summary>
    [ObservableProperty] string pioSolverPath = "";
    [ObservableProperty] string jesolverPath = "";
    [ObservableProperty] Guid selectedRecalcConfigId;

    [ObservableProperty] bool isForcingTurnRecalc;
    [ObservableProperty] bool isForcingRiverRecalc;
    /// <summary>
    /// Accuracy and second limits default to zero until assigned.
    /// </summary>
    [ObservableProperty] float recalcTurnAccuracy;
    [ObservableProperty] float recalcRiverAccuracy;
    [ObservableProperty] int recalcTurnSeconds;
    [ObservableProperty] int recalcRiverSeconds;

    [ObservableProperty] string lastPreflopSimDirectory = "";
    [ObservableProperty] string lastPostflopSimDirectory = "";
}
