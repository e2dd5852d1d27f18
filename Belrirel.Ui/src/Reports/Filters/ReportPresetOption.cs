using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Features.Reports.Filters;

/// <summary>
/// Eén preset-chip in het scherm: de onderliggende <see cref="Preset"/> plus
/// of de chip op dit moment actief is.
/// </summary>
public sealed partial class ReportPresetOption : ObservableObject
{
    public ReportPresetOption(ReportFilterPreset preset)
    {
        Preset = preset;
    }

    public ReportFilterPreset Preset { get; }

    public string Label => Preset.Label;

    public string Description => Preset.Description;

    /// <summary>
    /// Built-in presets never offer removal; Remove in the store refuses them as well.
    /// </summary>
    public bool IsRemovable => !Preset.IsBuiltIn;

    /// <summary>
    /// View state only; toggling the chip leaves the Preset untouched.
    /// </summary>
    [ObservableProperty]
    public partial bool IsActive { get; set; }
}
