using Avalonia.Controls;

namespace Belrirel.Ui.Features.Main;

public partial class BottomNavigation : UserControl
{
    public BottomNavigation()
    {
        InitializeComponent();
    }
}
