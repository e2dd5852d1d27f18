/*
 * Avalonia user control whose content is built from its companion XAML markup.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Desktop;

public partial class DrillNodeExplorerView : UserControl
{
    public DrillNodeExplorerView()
    {
        // Loads that markup; named child controls exist only after this call.
        InitializeComponent();
    }
}
