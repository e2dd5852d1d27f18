/*
 * Code-behind for the main view; it only loads its XAML layout.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.Main;

public partial class MainView : UserControl
{
    public MainView()
    {
        InitializeComponent();
    }
}
