/*
 * Observable turn and river sizing for on-demand solves, in two forms. The size strings are
 * comma-separated and go to the solver; the preset strings keep every wizard slot. EnsurePresets
 * seeds empty presets from the size strings. ParsePresets and FormatPresets convert a preset
 * string to tuples of (value, suffix, enabled) and back, and SizeSuffixExtensions handles each
 * single size. There is no flop sizing here, and only the out-of-position player has donk sizes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Ui.Shared.UserConfiguration.Options;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

/// <summary>
/// Turn and river sizing for on-demand solves. The *Sizes strings are what the solver gets; the
/// *PresetSizes strings keep every slot of the sizing wizard, with disabled ones marked by a
/// leading '!', e.g. "30,!60,2.5x".
/// </summary>
public partial class OnDemandSolveConfig : ObservableObject
{
    [ObservableProperty] public partial string IpTurnBetSizes { get; set; } = "30,60,120";
    /// <summary>
    /// Raise defaults carry a space after the comma; ParsePresets trims entries, so "2.5x, 5x"
    /// splits into "2.5x" and "5x".
    /// </summary>
    [ObservableProperty] public partial string IpTurnRaiseSizes { get; set; } = "2.5x, 5x";
    [ObservableProperty] public partial bool IpTurnAddAllin { get; set; } = true;

    [ObservableProperty] public partial string IpRiverBetSizes { get; set; } = "30,60,120";
    [ObservableProperty] public partial string IpRiverRaiseSizes { get; set; } = "2.5x, 5x";
    [ObservableProperty] public partial bool IpRiverAddAllin { get; set; } = true;

    [ObservableProperty] public partial string OopTurnBetSizes { get; set; } = "30,60,120";
    [ObservableProperty] public partial string OopTurnDonkSizes { get; set; } = "30,60,120";
    [ObservableProperty] public partial string OopTurnRaiseSizes { get; set; } = "2.5x, 5x";
    [ObservableProperty] public partial bool OopTurnAddAllin { get; set; } = true;

    [ObservableProperty] public partial string OopRiverBetSizes { get; set; } = "30,60,120";
    [ObservableProperty] public partial string OopRiverDonkSizes { get; set; } = "30,60,120";
    [ObservableProperty] public partial string OopRiverRaiseSizes { get; set; } = "2.5x, 5x";
    [ObservableProperty] public partial bool OopRiverAddAllin { get; set; } = true;

    /// <summary>
    /// Presets start empty. EnsurePresets treats an empty preset as not yet seeded, so a preset
    /// saved as "" gets the active sizes copied back on its next call.
    /// </summary>
    [ObservableProperty] public partial string IpTurnBetPresetSizes { get; set; } = "";
    [ObservableProperty] public partial string IpTurnRaisePresetSizes { get; set; } = "";
    [ObservableProperty] public partial string IpRiverBetPresetSizes { get; set; } = "";
    [ObservableProperty] public partial string IpRiverRaisePresetSizes { get; set; } = "";
    [ObservableProperty] public partial string OopTurnBetPresetSizes { get; set; } = "";
    [ObservableProperty] public partial string OopTurnRaisePresetSizes { get; set; } = "";
    [ObservableProperty] public partial string OopTurnDonkPresetSizes { get; set; } = "";
    [ObservableProperty] public partial string OopRiverBetPresetSizes { get; set; } = "";
    [ObservableProperty] public partial string OopRiverRaisePresetSizes { get; set; } = "";
    [ObservableProperty] public partial string OopRiverDonkPresetSizes { get; set; } = "";

    /// <summary>
    /// These three are ints here, while OnDemandBettingConfiguration holds them as floats. There is
    /// no flop betting cap in this class.
    /// </summary>
    [ObservableProperty] public partial int AllinThresholdStartingStack { get; set; } = 70;
    [ObservableProperty] public partial int AllinThresholdCurrentStack { get; set; } = 60;
    [ObservableProperty] public partial int AddAllinIfLessThanPercentOfPot { get; set; } = 500;
    [ObservableProperty] public partial int BettingCapTurn { get; set; } = 5;
    [ObservableProperty] public partial int BettingCapRiver { get; set; } = 5;

    /// <summary>
    /// Fills each empty preset string from its active size string, all slots enabled.
    /// </summary>
    public void EnsurePresets()
    {
        // Each preset is checked on its own, so only empty ones are filled and presets the user
        // has already edited stay as they are. With the defaults, IpTurnBetPresetSizes becomes
        // "30,60,120", and every slot is enabled because no '!' is added.
        if (IpTurnBetPresetSizes.Length == 0) IpTurnBetPresetSizes = IpTurnBetSizes;
        if (IpTurnRaisePresetSizes.Length == 0) IpTurnRaisePresetSizes = IpTurnRaiseSizes;
        if (IpRiverBetPresetSizes.Length == 0) IpRiverBetPresetSizes = IpRiverBetSizes;
        if (IpRiverRaisePresetSizes.Length == 0) IpRiverRaisePresetSizes = IpRiverRaiseSizes;
        if (OopTurnBetPresetSizes.Length == 0) OopTurnBetPresetSizes = OopTurnBetSizes;
        if (OopTurnRaisePresetSizes.Length == 0) OopTurnRaisePresetSizes = OopTurnRaiseSizes;
        if (OopTurnDonkPresetSizes.Length == 0) OopTurnDonkPresetSizes = OopTurnDonkSizes;
        if (OopRiverBetPresetSizes.Length == 0) OopRiverBetPresetSizes = OopRiverBetSizes;
        if (OopRiverRaisePresetSizes.Length == 0) OopRiverRaisePresetSizes = OopRiverRaiseSizes;
        if (OopRiverDonkPresetSizes.Length == 0) OopRiverDonkPresetSizes = OopRiverDonkSizes;
    }

    /// <summary>
    /// Splits on commas and drops entries that are empty or only whitespace. For example, " 30
    /// ,,!60" yields two entries: "30" enabled and "60" disabled. Each entry goes to ParseSizeValue
    /// without its '!' to get its value and suffix. An empty string yields an empty list.
    /// </summary>
    public static List<(string Value, SizeSuffix Suffix, bool IsEnabled)> ParsePresets(string presetCsv)
    {
        var presets = new List<(string Value, SizeSuffix Suffix, bool IsEnabled)>();
        foreach (var raw in presetCsv.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            // The '!' is checked after trimming, so " !60" still counts as disabled. Only one
            // leading '!' is stripped, so "!!60" passes "!60" on.
            var isEnabled = !raw.StartsWith('!');
            var (numeric, suffix) = SizeSuffixExtensions.ParseSizeValue(isEnabled ? raw : raw[1..]);
            presets.Add((numeric, suffix, isEnabled));
        }
        return presets;
    }

    /// <summary>
    /// The reverse of ParsePresets. Each value is formatted with its suffix through
    /// FormatForSolver, and a '!' is added in front if the slot is disabled. The parts are joined
    /// with "," and no spaces; an empty sequence gives "".
    /// </summary>
    public static string FormatPresets(IEnumerable<(string Value, SizeSuffix Suffix, bool IsEnabled)> presets)
        => string.Join(",", presets.Select(p => (p.IsEnabled ? "" : "!") + p.Suffix.FormatForSolver(p.Value)));
}
