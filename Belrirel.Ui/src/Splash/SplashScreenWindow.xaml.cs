/*
 * Avalonia splash window whose title says the product is initializing.
 */
using Avalonia.Controls;
using Belrirel.Ui.Shared;

namespace Belrirel.Ui.Features.Splash;

public partial class SplashScreenWindow : Window
{
    public SplashScreenWindow()
    {
        this.InitializeComponent();
        // Set after InitializeComponent, so it overrides any title from the markup.
        this.Title = $"{GlobalValues.ProductName} is initializing...";
    }
}
