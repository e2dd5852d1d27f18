using Avalonia.Markup.Xaml;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Teltetec {
    public partial class AddTeltetecDecisionView : DialogContent {
        public AddTeltetecDecisionView() {
            // Loads the paired AXAML, whose compiled bindings expect an
            // AddTeltetecDecisionViewModel.
            InitializeComponent(true);
        }
    }
}
