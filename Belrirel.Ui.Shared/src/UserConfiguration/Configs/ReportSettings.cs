/*
 * Stores report presets. Only assigning a new list raises a change notification; adding or
 * removing items in place does not.
 */
using CommunityToolkit.Mvvm.ComponentModel;


namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

public partial class ReportSettings : ObservableObject
{
    [ObservableProperty] public partial List<ReportPresetSetting> Presets { get; set; } = new();
}
