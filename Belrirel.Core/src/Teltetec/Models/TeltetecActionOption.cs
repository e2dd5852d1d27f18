/*
 * Pairs one player action with a node id and a frequency; required forces all three to be set at
 * creation.
 */
using Poker;

namespace Belrirel.Core.Teltetec.Models;

public class TeltetecActionOption
{
    public required string NodeId { get; set; }
    public required PlayerAction Action { get; set; }
    public required float Frequency { get; set; }
}
