/*
 * Names the screen placements a dialog can take.
 */
namespace Belrirel.Ui.Shared.Dialogs;

public enum DialogPlacement
{
    Popup,
    Viewport,
    Panel,
    Drawer,
    Sheet
}
