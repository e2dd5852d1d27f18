/*
 * Gives a bool binding that is true only while the control's responsive size is Small.
 */
using Avalonia.Data;
using Avalonia.Markup.Xaml;

namespace Belrirel.AvaloniaTheme.Responsive;

public sealed class IsSmallSizeExtension : IsResponsiveSizeBaseExtension
{
    protected override bool ConvertSize(ResponsiveSize size)
    {
        return size == ResponsiveSize.Small;
    }
}
