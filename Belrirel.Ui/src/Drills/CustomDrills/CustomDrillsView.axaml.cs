/*
 * Code-behind for the custom drill builder view; it only loads its XAML.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public partial class CustomDrillsView : UserControl
{
    public CustomDrillsView()
    {
        InitializeComponent();
    }
}
