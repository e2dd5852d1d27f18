namespace Belrirel.Ui.Shared.PlayStore.Models;

/// <summary>
/// How Google Play bills a plan change: None for a new purchase, ChargeFullPrice for an upgrade
/// charged at once, Deferred or WithoutProration for a downgrade.
/// </summary>
public enum AndroidReplacementBehavior
{
    None,
    ChargeFullPrice,
    Deferred,
    WithoutProration,
    ImmediateWithTimeProration
}
