using Avalonia;
using Avalonia.Markup.Xaml;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;

public partial class CreateTeltetecHandView : DialogContent
{
    public CreateTeltetecHandView()
    {
        // Loads CreateTeltetecHandView.axaml; without this call the dialog shows no controls.
        InitializeComponent();
    }
}
