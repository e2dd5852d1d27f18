/*
 * Holds the settings of one poker simulation (table size, starting stacks in big blinds, rake and
 * its cap, ante, straddle type) and links it to its postflop trees and optional preflop info; the
 * debugger view shows the id, seat count, rake name, ante and straddle.
 */
using System.Diagnostics;
using Belrirel.Core.Shared;
using Poker.Enums;

namespace Belrirel.Core.Sims.Models;

[DebuggerDisplay("Id: {Id}, Table: {TableSize}P, Rake: {RakeName}, Ante: {AntePercent}, Straddle: {StraddleType}")]
public class PokerSim
{
    public Guid Id { get; set; }

    public StorageLocation StorageLocation { get; set; }

    public int TableSize { get; set; }

    public string RakeName { get; set; } = "";
    public required List<float> StartingStacksInBb { get; set; }
    /// <summary>
    /// Sorts a copy of the stacks in ascending order and takes the last one, so [100, 40, 250]
    /// gives 250; an empty list throws when Last() is called.
    /// </summary>
    public float BiggestStack => StartingStacksInBb.Order().Last();
    public float Rake { get; set; }
    public float RakeCap { get; set; }

    public List<PostflopSimInfo> PostflopSimInfos { get; set; } = [];

    public float AntePercent { get; set; }

    public StraddleType StraddleType { get; set; }

    public Guid? SimLibraryId { get; set; }

    public Guid? PreflopSimInfoId { get; set; }
    public PreflopSimInfo? PreflopSimInfo { get; set; }

    public bool IsRetired { get; set; }
}
