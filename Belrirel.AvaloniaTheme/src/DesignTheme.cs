/*
 * Defines a Styles collection whose styles come from its associated XAML markup, loaded when an
 * instance is created.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Input.TextInput;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Metadata;
using Avalonia.Styling;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaTheme
{
    public class DesignTheme : Styles
    {
        public DesignTheme()
        {
            // Fills this instance from the XAML tied to this class; without this call the
            // collection holds no styles.
            AvaloniaXamlLoader.Load(this);
        }
    }
}
