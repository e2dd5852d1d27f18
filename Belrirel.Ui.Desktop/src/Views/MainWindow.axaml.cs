/*
 * Defines the main window, whose controls come from its paired XAML markup.
 */
using Avalonia;
using Avalonia.Controls;

namespace Belrirel.Ui.Desktop.Views
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Loads the XAML layout; controls are unavailable until this runs.
            InitializeComponent();
        }
    }
}
