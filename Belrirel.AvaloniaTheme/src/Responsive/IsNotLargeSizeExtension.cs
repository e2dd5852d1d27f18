/*
 * Gives a bool binding that is true while the responsive size is Small, Medium or None.
 */
namespace Belrirel.AvaloniaTheme.Responsive;

public sealed class IsNotLargeSizeExtension : IsResponsiveSizeBaseExtension
{
    protected override bool ConvertSize(ResponsiveSize size)
    {
        return size != ResponsiveSize.Large;
    }
}
