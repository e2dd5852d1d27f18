/*
 * Pairs a node id and a PlayerAction with how often it is taken.
 */
using Poker;

namespace Belrirel.Core.Models.Teltetec;

public class TeltetecActionOption
{
    public string NodeId { get; set; }
    public PlayerAction Action { get; set; }
    
    public float Frequency { get; set; }
}
