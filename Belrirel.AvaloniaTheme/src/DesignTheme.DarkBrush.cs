/*
 * Builds a solid-color brush from a fixed 32-bit ARGB value, ignoring the supplied service
 * provider.
 */
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        private partial class d
        {
            /// <summary>
            /// Each call returns a new brush instance rather than a shared one.
            /// </summary>
            public static object Build_268(System.IServiceProvider c) => new SolidColorBrush{Color = Color.FromUInt32(4280624433u)};
        }
    }
}
