/*
 * Holds one seat in a TeltetecGame snapshot, with its stack and current-street chips in big blinds
 * and the cards shown for it.
 */
using Poker.Enums;

namespace Belrirel.Core.Models.Teltetec;

public class TeltetecGamePlayer
{
    public string Name { get; set; }
    public AbsolutePosition AbsolutePosition { get; set; }
    public float ChipsInStack { get; set; }
    public float ChipsOut { get; set; }
    public bool IsDealer { get; set; }
    public bool IsActingPlayer { get; set; }
    public List<string> Cards { get; set; } = [];
}
