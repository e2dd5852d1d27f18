/*
 * Code-behind for a status-bar user control whose constructor only loads its markup.
 */
using Avalonia.Controls;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.SimBrowser {
    public partial class FlopSolveStatusBar : UserControl {
        public FlopSolveStatusBar() {
            InitializeComponent();
        }
    }
}
