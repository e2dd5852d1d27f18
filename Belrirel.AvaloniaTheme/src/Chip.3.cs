/*
 * Chip declares no members; it is a bare TemplatedControl, so its look depends on the theme
 * applied to it.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace Belrirel.AvaloniaTheme
{
    public class Chip : TemplatedControl
    {
    }
}
