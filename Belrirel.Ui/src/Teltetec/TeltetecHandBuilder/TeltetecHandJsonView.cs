using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;

public partial class TeltetecHandJsonView : DialogContent
{
    public TeltetecHandJsonView()
    {
        // Loads the AXAML markup, whose compiled bindings expect a TeltetecHandJsonViewModel.
        InitializeComponent();
    }
}
