/*
 * One PlayerAction at a node. NodeId, Action and Frequency must be set at creation, and Ev
 * defaults to 0.
 */
using Poker;

namespace Belrirel.Api.Contracts.Teltetec.Models;

public class TeltetecActionOption
{
    public required string NodeId { get; set; }
    public required PlayerAction Action { get; set; }
    public required float Frequency { get; set; }
    public float Ev { get; set; }
}
