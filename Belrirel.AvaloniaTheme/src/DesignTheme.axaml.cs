/*
 * Defines an Avalonia Styles collection that fills itself from its paired XAML markup when
 * constructed.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public class DesignTheme : Styles
    {
        public DesignTheme()
        {
            // The loader must run here, or the theme stays an empty style set.
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
