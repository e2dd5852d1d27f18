/*
 * Describes one player in a game: name, position, stack, chips put out, card strings, and whether
 * the player is the dealer or the one acting. Name and Cards start empty rather than null.
 */
using Poker.Enums;

namespace Belrirel.Core.Teltetec.Models;

public class TeltetecGamePlayer
{
    public string Name { get; set; } = "";
    public AbsolutePosition AbsolutePosition { get; set; }
    public float ChipsInStack { get; set; }
    public float ChipsOut { get; set; }
    public List<string> Cards { get; set; } = new();
    public bool IsDealer { get; set; }
    public bool IsActingPlayer { get; set; }
}
