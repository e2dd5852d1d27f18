/*
 * Picks the orientation from the aspect ratio, or forces landscape or portrait.
 */
namespace Belrirel.AvaloniaControls;

public enum OrientationStrategy
{
    AspectRatio,
    Landscape,
    Portrait
}
