/*
 * Observable sim browser preferences. Each property raises a change notification through the
 * toolkit's source generator, so bound views update on edit. The three nested configs start as new
 * instances, never null; the numeric and bool fields start at their zero defaults.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Core.SimBrowser;
using Belrirel.Ui.Shared.RangeViews;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

/// <summary>
/// Sim browser preferences, including the last custom-solve pot and stack.
/// </summary>
public partial class BrowserSettings : ObservableObject
{
    [ObservableProperty] public partial RangeDisplayHeight RangeDisplayHeight { get; set; }
    [ObservableProperty] public partial int StrategyRoundingFactor { get; set; }
    [ObservableProperty] public partial MatrixDisplayMode MatrixDisplayMode { get; set; }
    [ObservableProperty] public partial QuickEditConfig QuickEditConfig { get; set; } = new();
    [ObservableProperty] public partial OnDemandSolveConfig OnDemandSolveConfig { get; set; } = new();
    [ObservableProperty] public partial CustomSolveConfig CustomSolve { get; set; } = new();
    [ObservableProperty] public partial bool ShowGeometricBetSizes { get; set; }
    /// <summary>
    /// Both values start at zero until a custom solve stores a pot and an effective stack here.
    /// </summary>
    [ObservableProperty] public partial double LastCustomPot { get; set; }
    [ObservableProperty] public partial double LastCustomEffectiveStack { get; set; }
    [ObservableProperty] public partial bool ShowTurnHandClassesForAllTurns { get; set; }
}
