/*
 * Code-behind for a user control that loads its XAML-defined layout when constructed.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Desktop
{
    public partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
