/*
 * Code-behind for a window that loads its XAML-defined content in its constructor.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Belrirel.Ui.Desktop;

public partial class SplashScreenView : Window
{
    public SplashScreenView()
    {
        InitializeComponent();
    }
}
