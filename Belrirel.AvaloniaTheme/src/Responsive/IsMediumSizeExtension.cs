/*
 * Gives a bool binding that is true only while the control's responsive size is Medium.
 */
namespace Belrirel.AvaloniaTheme.Responsive;

public sealed class IsMediumSizeExtension : IsResponsiveSizeBaseExtension
{
    protected override bool ConvertSize(ResponsiveSize size)
    {
        return size == ResponsiveSize.Medium;
    }
}
