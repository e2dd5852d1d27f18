/*
 * Defines a style collection whose content is loaded from markup at construction.
 */
namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Avalonia.Styling.Styles
{
    public DesignTheme()
    {
        InitializeComponent();
    }
}
