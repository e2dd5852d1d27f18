/*
 * Avalonia user control whose code-behind only loads its markup layout.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.Drills {
    public partial class DrillsHomeView : UserControl {
        public DrillsHomeView() {
            // Builds the controls declared in the paired AXAML file.
            InitializeComponent();
        }
    }
}
