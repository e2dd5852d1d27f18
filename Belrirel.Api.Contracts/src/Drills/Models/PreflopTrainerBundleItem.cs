namespace Belrirel.Api.Contracts.Drills.Models;

/// <summary>
/// Thin contract — just enough for the trainer to render tiles and request hands
/// against an item.
/// </summary>
public class PreflopTrainerBundleItem
{
    public Guid Id { get; set; }
    public Guid SimLibraryId { get; set; }
    public Guid PokerSimId { get; set; }
    /// <summary>
    /// ItemLabel is optional, so renderers must handle a null label.
    /// </summary>
    public string? ItemLabel { get; set; }
}
