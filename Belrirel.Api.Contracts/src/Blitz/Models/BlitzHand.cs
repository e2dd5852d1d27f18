/*
 * Describes one Blitz hand: index, cards, position, pot, a random number, combo group and the
 * BlitzActionOption choices offered. Strings and lists default to empty.
 */
namespace Belrirel.Api.Contracts.Blitz.Models;

public class BlitzHand
{
    public Int32 HandIndex { get; set; }
    public List<String> Cards { get; set; } = [];
    public String Position { get; set; } = "";
    public Single PotBb { get; set; }
    public Int32 RngNumber { get; set; }
    public String ComboGroup { get; set; } = "";
    public List<BlitzActionOption> ActionOptions { get; set; } = [];
}
