using Avalonia.Controls;

namespace Belrirel.Ui.Features.Settings;

public partial class SettingsView : UserControl
{
    public SettingsView()
    {
        InitializeComponent();
    }
}
