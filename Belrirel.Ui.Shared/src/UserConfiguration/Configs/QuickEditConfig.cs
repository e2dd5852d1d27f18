/*
 * Holds observable quick-edit settings: turn and river size lists for IP and OOP, all-in rules,
 * betting caps, and per-street time and accuracy. The toolkit generates each property and raises
 * change notifications when a new value is assigned.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

public partial class QuickEditConfig : ObservableObject
{
    // IP
    [ObservableProperty] public partial string IpTurnBetSizes { get; set; } = "30,60,120";
    /// <summary>
    /// Sizes are kept as raw comma-separated text, and raise entries use an x suffix, as in "2.5x,
    /// 5x". Spacing is not normalized here.
    /// </summary>
    [ObservableProperty] public partial string IpTurnRaiseSizes { get; set; } = "2.5x, 5x";
    [ObservableProperty] public partial bool IpTurnAddAllin { get; set; } = true;

    [ObservableProperty] public partial string IpRiverBetSizes { get; set; } = "30,60,120";
    [ObservableProperty] public partial string IpRiverRaiseSizes { get; set; } = "2.5x, 5x";
    [ObservableProperty] public partial bool IpRiverAddAllin { get; set; } = true;

    // OOP
    [ObservableProperty] public partial string OopTurnBetSizes { get; set; } = "30,60,120";
    /// <summary>
    /// Only the OOP settings have donk sizes. IP has no matching property.
    /// </summary>
    [ObservableProperty] public partial string OopTurnDonkSizes { get; set; } = "30,60,120";
    [ObservableProperty] public partial string OopTurnRaiseSizes { get; set; } = "2.5x, 5x";
    [ObservableProperty] public partial bool OopTurnAddAllin { get; set; } = true;

    [ObservableProperty] public partial string OopRiverBetSizes { get; set; } = "30,60,120";
    [ObservableProperty] public partial string OopRiverDonkSizes { get; set; } = "30,60,120";
    [ObservableProperty] public partial string OopRiverRaiseSizes { get; set; } = "2.5x, 5x";
    [ObservableProperty] public partial bool OopRiverAddAllin { get; set; } = true;

    /// <summary>
    /// These are plain ints with no range checks, so any value, including zero or a negative one,
    /// is stored as set.
    /// </summary>
    [ObservableProperty] public partial int AllinThresholdStartingStack { get; set; } = 70;
    [ObservableProperty] public partial int AllinThresholdCurrentStack { get; set; } = 60;
    [ObservableProperty] public partial int AddAllinIfLessThanPercentOfPot { get; set; } = 500;
    [ObservableProperty] public partial int BettingCapTurn { get; set; } = 5;
    [ObservableProperty] public partial int BettingCapRiver { get; set; } = 5;

    /// <summary>
    /// Turn and river each have their own seconds and accuracy pair, and neither value is
    /// validated.
    /// </summary>
    [ObservableProperty] public partial int TurnSeconds { get; set; } = 60;
    [ObservableProperty] public partial float TurnAccuracy { get; set; } = 0.1f;
    [ObservableProperty] public partial int RiverSeconds { get; set; } = 20;
    [ObservableProperty] public partial float RiverAccuracy { get; set; } = 0.1f;
}
