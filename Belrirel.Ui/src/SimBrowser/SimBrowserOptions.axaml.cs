/*
 * Avalonia user control whose content is defined in its paired XAML.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.SimBrowser;

public partial class SimBrowserOptions : UserControl
{
    public SimBrowserOptions()
    {
        // Builds the XAML-defined content; without this call the control stays empty.
        InitializeComponent();
    }
}
