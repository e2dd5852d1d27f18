/*
 * Code-behind for a dialog view built from its paired Avalonia XAML markup.
 */
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;

public partial class ExportTeltetecHandView : DialogContent
{
    public ExportTeltetecHandView()
    {
        // Builds the controls declared in the markup.
        InitializeComponent();
    }
}
