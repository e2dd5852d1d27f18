/*
 * Holds user-editable settings as plain fields, and the toolkit's source generator turns each
 * [ObservableProperty] field into a public property (e.g. _turnSeconds becomes TurnSeconds) that
 * raises change notifications for bound UI.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

public partial class QuickEditConfig : ObservableObject
{
    /// <summary>
    /// Sizes are kept as unparsed comma-separated text; the raise defaults carry an "x" suffix and
    /// spaces after commas, unlike the bet defaults.
    /// </summary>
    [ObservableProperty] private string _ipTurnBetSizes = "30,60,120";
    [ObservableProperty] private string _ipTurnRaiseSizes = "2.5x, 5x";
    [ObservableProperty] private bool _ipTurnAddAllin = true;
    
    [ObservableProperty] private string _ipRiverBetSizes = "30,60,120";
    [ObservableProperty] private string _ipRiverRaiseSizes = "2.5x, 5x";
    [ObservableProperty] private bool _ipRiverAddAllin = true;
    
    [ObservableProperty] private string _oopTurnBetSizes = "30,60,120";
    /// <summary>
    /// Only the oop groups have a donk-size field.
    /// </summary>
    [ObservableProperty] private string _oopTurnDonkSizes = "30,60,120";
    [ObservableProperty] private string _oopTurnRaiseSizes = "2.5x, 5x";
    [ObservableProperty] private bool _oopTurnAddAllin = true;
    
    [ObservableProperty] private string _oopRiverBetSizes = "30,60,120";
    [ObservableProperty] private string _oopRiverDonkSizes = "30,60,120";
    [ObservableProperty] private string _oopRiverRaiseSizes = "2.5x, 5x";
    [ObservableProperty] private bool _oopRiverAddAllin = true;
    
    /// <summary>
    /// Thresholds, caps and seconds are plain integers with no range checks here.
    /// </summary>
    [ObservableProperty] private int _allinThresholdStartingStack = 70;
    [ObservableProperty] private int _allinThresholdCurrentStack = 60;
    [ObservableProperty] private int _addAllinIfLessThanPercentOfPot = 500;
    
    [ObservableProperty] private int _bettingCapTurn = 5;
    [ObservableProperty] private int _bettingCapRiver = 5;
    
    [ObservableProperty] private int _turnSeconds = 60;
    [ObservableProperty] private float _turnAccuracy = 0.1f;
    
    [ObservableProperty] private int _riverSeconds = 20;
    [ObservableProperty] private float _riverAccuracy = 0.1f;
}
