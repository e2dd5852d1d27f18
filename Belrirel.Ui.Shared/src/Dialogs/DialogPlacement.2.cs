namespace Belrirel.Ui.Shared.Dialogs;

/// <summary>Where a dialog draws: a floating popup, the viewport overlay, an embedded panel, or a side drawer.</summary>
public enum DialogPlacement
{
    /// <summary>An OS-level popup window; free-moving, not bound to the viewport.</summary>
    Popup,

    /// <summary>The shared viewport overlay host.</summary>
    Viewport,

    /// <summary>Inline in the page node; an embedded panel.</summary>
    Panel,

    /// <summary>A viewport-level side slider with a collapsed tab.</summary>
    Drawer,
}
