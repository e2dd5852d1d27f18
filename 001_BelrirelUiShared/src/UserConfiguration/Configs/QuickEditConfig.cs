using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

public partial class QuickEditConfig : ObservableObject
{
    // IP
    [ObservableProperty] private string ipTurnBetSizes = "30,60,120";
    /// <summary>
    /// Raise defaults use an x suffix and a space after each comma, unlike the plain bet-size
    /// lists.
    /// </summary>
    [ObservableProperty] private string ipTurnRaiseSizes = "2.5x, 5x";
    [ObservableProperty] private bool ipTurnAddAllin = true;

    [ObservableProperty] private string ipRiverBetSizes = "30,60,120";
    [ObservableProperty] private string ipRiverRaiseSizes = "2.5x, 5x";
    [ObservableProperty] private bool ipRiverAddAllin = true;

    // OOP
    [ObservableProperty] private string oopTurnBetSizes = "30,60,120";
    /// <summary>
    /// Donk sizes exist only for OOP; IP has no matching property.
    /// </summary>
    [ObservableProperty] private string oopTurnDonkSizes = "30,60,120";
    [ObservableProperty] private string oopTurnRaiseSizes = "2.5x, 5x";
    [ObservableProperty] private bool oopTurnAddAllin = true;

    [ObservableProperty] private string oopRiverBetSizes = "30,60,120";
    [ObservableProperty] private string oopRiverDonkSizes = "30,60,120";
    [ObservableProperty] private string oopRiverRaiseSizes = "2.5x, 5x";
    [ObservableProperty] private bool oopRiverAddAllin = true;

    [ObservableProperty] private int allinThresholdStartingStack = 70;
    [ObservableProperty] private int allinThresholdCurrentStack = 60;
    [ObservableProperty] private int addAllinIfLessThanPercentOfPot = 500;
    [ObservableProperty] private int bettingCapTurn = 5;
    [ObservableProperty] private int bettingCapRiver = 5;

    [ObservableProperty] private int turnSeconds = 60;
    [ObservableProperty] private float turnAccuracy = 0.1f;
    /// <summary>
    /// River gets a third of the turn's solve time (20 vs 60 seconds) at the same accuracy.
    /// </summary>
    [ObservableProperty] private int riverSeconds = 20;
    [ObservableProperty] private float riverAccuracy = 0.1f;
}
