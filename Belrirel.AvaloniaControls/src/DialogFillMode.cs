/*
 * Two choices for how a dialog fills space: as a popup or across the viewport.
 */
namespace Belrirel.AvaloniaControls;

public enum DialogFillMode
{
    Popup,
    Viewport
}
