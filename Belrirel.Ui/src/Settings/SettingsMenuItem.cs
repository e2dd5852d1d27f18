/*
 * Settings menu entry pairing a SettingCategory with a label, plus selected and hidden flags that
 * raise change notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Settings;

public sealed partial class SettingsMenuItem : SelectionOption<SettingCategory>
{
    public SettingsMenuItem(SettingCategory category, string label) : base(category, label)
    {
    }

    /// <summary>
    /// The toolkit generates this setter, which raises PropertyChanged only when the value actually
    /// changes.
    /// </summary>
    [ObservableProperty]
    public partial bool IsSelected { get; set; }

    [ObservableProperty]
    public partial bool IsHidden { get; set; }
}
