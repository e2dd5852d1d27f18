/*
 * Code-behind for the user banner view; it only loads its XAML layout.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.Main;

public partial class UserBannerView : UserControl
{
    public UserBannerView()
    {
        InitializeComponent();
    }
}
