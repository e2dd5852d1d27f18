namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

/// <summary>
/// A saved report filter preset; enum values and card ranks are stored by name.
/// </summary>
public class ReportPresetSetting
{
    public string Id { get; set; } = "";
    public string Label { get; set; } = "";
    public List<string> Pairing { get; set; } = new();
    public List<string> Tone { get; set; } = new();
    public List<string> Connectivity { get; set; } = new();
    public List<string> HighCards { get; set; } = new();
    public List<string> MidCards { get; set; } = new();
    public List<string> LowCards { get; set; } = new();
    public List<string> Made { get; set; } = new();
    public List<string> Draw { get; set; } = new();
    public bool CombineWithOr { get; set; }
}
