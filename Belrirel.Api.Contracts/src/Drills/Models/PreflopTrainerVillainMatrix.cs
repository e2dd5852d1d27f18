/*
 * Maps string keys to preflop trainer stats results; the dictionary starts empty.
 */
namespace Belrirel.Api.Contracts.Drills.Models;

public class PreflopTrainerVillainMatrix
{
    public Dictionary<string, PreflopTrainerDrillStatsResult> Matrix { get; set; } = [];
}
