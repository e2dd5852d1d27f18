namespace Belrirel.AvaloniaControls;

/// <summary>
/// Shared between <see cref="Skrim"/> and JsDialog
/// </summary>
public enum SkrimAction
{
    /// <summary>
    /// None leaves the dialog open when the skrim is clicked.
    /// </summary>
    None,
    Close,
    Cancel,
}
