/*
 * A style collection whose constructor fills it from its paired XAML markup.
 */
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        public DesignTheme()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
