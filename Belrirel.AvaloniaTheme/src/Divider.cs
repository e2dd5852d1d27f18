/*
 * Divider declares no members; TemplatedControl supplies its behaviour and a theme supplies its
 * look.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace Belrirel.AvaloniaTheme
{
    public class Divider : TemplatedControl
    {
    }
}
