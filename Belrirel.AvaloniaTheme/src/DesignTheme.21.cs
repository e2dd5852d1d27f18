/*
 * A style collection whose styles are filled from its paired XAML when constructed.
 */
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    public DesignTheme()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
