/*
 * Observable range matrix color scheme held as hex strings, with a Name to tell schemes apart; a
 * new instance is the Default scheme. The text, pair and non-pair background, and range colors
 * come first, then one color per action: fold, check or call, nine bet buckets and all-in.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

/// <summary>
/// Range matrix colors as hex strings; the defaults are the "Default" scheme.
/// </summary>
public partial class ColorSettings : ObservableObject
{
    [ObservableProperty] public partial string Name { get; set; } = "Default";
    [ObservableProperty] public partial string MatrixColorText { get; set; } = "#000000";
    /// <summary>
    /// The defaults mix eight-digit and six-digit hex forms. The strings are stored exactly as
    /// given, with no check here.
    /// </summary>
    [ObservableProperty] public partial string MatrixBackgroundPairs { get; set; } = "#FFA9A9A9";
    [ObservableProperty] public partial string MatrixBackgroundNonPair { get; set; } = "#FF808080";
    [ObservableProperty] public partial string MatrixColorRange { get; set; } = "#FFFFCC00";
    [ObservableProperty] public partial string MatrixColorFold { get; set; } = "#94dcff";
    [ObservableProperty] public partial string MatrixColorCheckCall { get; set; } = "#ffff00";
    /// <summary>
    /// Bets1 through Bets9 are separate properties, not a list, so another bucket would need a new
    /// property and its own default.
    /// </summary>
    [ObservableProperty] public partial string MatrixColorBets1 { get; set; } = "#ffa77b";
    [ObservableProperty] public partial string MatrixColorBets2 { get; set; } = "#ff8041";
    [ObservableProperty] public partial string MatrixColorBets3 { get; set; } = "#817fff";
    [ObservableProperty] public partial string MatrixColorBets4 { get; set; } = "#0081c0";
    [ObservableProperty] public partial string MatrixColorBets5 { get; set; } = "#008000";
    [ObservableProperty] public partial string MatrixColorBets6 { get; set; } = "#00c700";
    [ObservableProperty] public partial string MatrixColorBets7 { get; set; } = "#00fe00";
    [ObservableProperty] public partial string MatrixColorBets8 { get; set; } = "#ff5352";
    [ObservableProperty] public partial string MatrixColorBets9 { get; set; } = "#ff0200";
    [ObservableProperty] public partial string MatrixColorAllin { get; set; } = "#8b0100";
}
