/*
 * Avalonia user control that loads its XAML-defined layout when constructed.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Belrirel.Ui.Desktop.Views;

public class LoginOverlayView : UserControl
{
    public LoginOverlayView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Passing false skips loading, leaving the control empty.
    /// </summary>
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
