/*
 * Avalonia window whose layout and controls come from its paired markup.
 */
using Avalonia.Controls;
using Avalonia.Input;

namespace Belrirel.Ui.Desktop
{
    public partial class DrillReplayerWindowView : Window
    {
        public DrillReplayerWindowView()
        {
            InitializeComponent();
        }
    }
}
