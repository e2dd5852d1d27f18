/*
 * A named set of preflop trainer items with an optional subtitle; Items starts null.
 */
namespace Belrirel.Api.Contracts.Drills.Models;

public class PreflopTrainerBundle
{
    public Guid Id { get; set; }
    public string DisplayName { get; set; } = "";
    public ICollection<PreflopTrainerBundleItem> Items { get; set; }
    public string? Subtitle { get; set; }
}
