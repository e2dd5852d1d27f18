/*
 * Code-behind for a user control whose constructor loads its XAML layout.
 */
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.AvaloniaControls;

public partial class PublicBetSizingDialog : UserControl
{
    public PublicBetSizingDialog()
    {
        InitializeComponent();
    }
}
