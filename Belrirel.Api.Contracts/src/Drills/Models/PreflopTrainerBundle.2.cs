/*
 * Named group of PreflopTrainerBundleItem entries; Items has no initializer, so stays null until
 * assigned.
 */
namespace Belrirel.Api.Contracts.Drills.Models;

public class PreflopTrainerBundle
{
    public Guid Id { get; set; }
    public string DisplayName { get; set; } = "";
    public ICollection<PreflopTrainerBundleItem> Items { get; set; }
    public string? Subtitle { get; set; }
}
