/*
 * Named group of game formats for one game type, keyed by string; whole lists are registered for
 * JSON.
 */
using Belrirel.Poker.Client.Data;

namespace Belrirel.Api.Contracts.Drills.Models;

public class PreflopTrainerGameFormatGroup
{
    public string GameType { get; set; } = null!;
    public string Name { get; set; } = null!;
    public Dictionary<string, GameFormat> Children { get; set; } = null!;
}
