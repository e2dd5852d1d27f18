/*
 * A member-less templated control; any look it has comes from a style's template.
 */
using Avalonia.Controls.Primitives;

namespace Belrirel.AvaloniaTheme
{
    public class BadgeDot : TemplatedControl { }
}
