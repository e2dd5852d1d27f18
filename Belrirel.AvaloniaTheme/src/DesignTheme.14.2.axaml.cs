/*
 * Declares DesignTheme, an Avalonia Styles collection adding no members of its own.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.LogicalTree;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public class DesignTheme : Styles
    {
    }
}
