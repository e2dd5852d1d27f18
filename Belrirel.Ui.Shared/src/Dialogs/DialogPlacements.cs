namespace Belrirel.Ui.Shared.Dialogs;

/// <summary>
/// Where a requested dialog draws at each responsive size; a size left null uses Default.
/// </summary>
public sealed record DialogPlacements(
    DialogPlacement Default,
    DialogPlacement? Small = null,
    DialogPlacement? Medium = null,
    DialogPlacement? Large = null)
{
    public static DialogPlacements Popup { get; } = new(DialogPlacement.Popup);

    public static DialogPlacements Viewport { get; } = new(DialogPlacement.Viewport);

    public static DialogPlacements SidePanel { get; } = new(DialogPlacement.Drawer);

    public static DialogPlacements FillOnSmall { get; } = new(DialogPlacement.Popup, Small: DialogPlacement.Viewport);

    public static DialogPlacements PanelOnSmall { get; } = new(DialogPlacement.Popup, Small: DialogPlacement.Panel);

    public static DialogPlacements SheetOnSmall { get; } = new(DialogPlacement.Popup, Small: DialogPlacement.Sheet);
}
