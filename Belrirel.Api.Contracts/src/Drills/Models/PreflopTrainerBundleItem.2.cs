/*
 * Bundle entry naming a sim library and poker sim, with optional label.
 */
namespace Belrirel.Api.Contracts.Drills.Models;

public class PreflopTrainerBundleItem
{
    public Guid Id { get; set; }
    public Guid SimLibraryId { get; set; }
    public Guid PokerSimId { get; set; }
    public string? ItemLabel { get; set; }
}
