/*
 * Gives a bool binding that is true only while the control's responsive size is Large.
 */
namespace Belrirel.AvaloniaTheme.Responsive;

public sealed class IsLargeSizeExtension : IsResponsiveSizeBaseExtension
{
    protected override bool ConvertSize(ResponsiveSize size)
    {
        return size == ResponsiveSize.Large;
    }
}
