/*
 * Startup window that loads its markup, then sets a title naming the product as initializing.
 */
using Avalonia.Controls;
using Belrirel.Ui.Shared;

namespace Belrirel.Ui.Features.Startup;

public partial class SplashScreenWindow: Window
{
    public SplashScreenWindow()
    {
        InitializeComponent();
        
        Title = GlobalValues.ProductName + " is initializing...";
    }
}
