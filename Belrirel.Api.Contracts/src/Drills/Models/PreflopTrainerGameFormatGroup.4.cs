/*
 * Groups bundles under a GameFormat string; Bundles stays null until assigned.
 */
namespace Belrirel.Api.Contracts.Drills.Models;

public class PreflopTrainerGameFormatGroup
{
    public string GameFormat { get; set; } = "";
    public List<PreflopTrainerBundle> Bundles { get; set; }
}
