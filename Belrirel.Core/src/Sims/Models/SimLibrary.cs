/*
 * Describes a named collection of PokerSims that share one game format, table size, rake, ante and
 * straddle setting. It also holds display data: short name, description, image, an optional hero
 * position, and the names of the preflop and postflop size configurations. The DebuggerDisplay
 * summary shows the sim count alongside these shared settings.
 */
using System.Diagnostics;
using Belrirel.Core.Shared;
using Poker.Enums;

namespace Belrirel.Core.Sims.Models;

[DebuggerDisplay("{Name} ({PokerSims.Count}), Table: {TableSize}P, Rake: {RakeName}, Ante: {AntePercent}, Straddle: {StraddleType}")]
public class SimLibrary
{
    public Guid Id { get; set; }
    /// <summary>
    /// Initialised with null! so that Name and GameFormatName count as non-null without a default;
    /// they must be set before use.
    /// </summary>
    public string GameFormatName { get; set; } = null!;
    public string Name { get; set; } = null!;
    public string ShortName { get; set; } = "";
    public string Description { get; set; } = "";
    /// <summary>The name shown on leaderboards; when blank, Name is shown.</summary>
    public string? LeaderboardName { get; set; }
    public StorageLocation StorageLocation { get; set; }
    public AbsolutePosition? HeroPosition { get; set; }
    public int TableSize { get; set; }
    public float Rake { get; set; }
    public string RakeName { get; set; } = "";
    public string PostflopSizeConfigName { get; set; } = "";
    public string PreflopSizeConfigName { get; set; } = "";
    public float RakeCap { get; set; }
    public float AntePercent { get; set; }
    public StraddleType StraddleType { get; set; }
    public string? ImageUrl { get; set; }
    public List<PokerSim> PokerSims { get; set; } = [];
    public bool IsRetired { get; set; }
}
