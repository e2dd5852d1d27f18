/*
 * Request body for creating a drill configuration. Its defaults make omitted fields arrive as
 * empty lists, a fresh flop filter and null positions rather than null references.
 */
using Belrirel.Core.Drills;
using Poker.Enums;
using System;
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Drills;

public class CreateDrillConfigurationRequest
{
    /// <summary>
    /// Nullable, so a client may leave it out entirely.
    /// </summary>
    public Guid? ClientConfigId { get; set; }
    public string Name {get;set;} = "";
    public Guid SimLibraryId { get; set; }
    public List<Guid> PokerSimIds { get; set; } = new();
    public AbsolutePosition? HeroPosition { get; set; } = null;
    public AbsolutePosition? VillainPosition { get; set; } = null;
    /// <summary>
    /// Stays "r:0" unless the client sends another node id.
    /// </summary>
    public string ForcedNodeId { get; set; } = "r:0";
    public DrillEndPoint EndPoint { get; set; }
    /// <summary>
    /// Defaults to false; PreflopHands and FlopFilter are filled independently of it.
    /// </summary>
    public bool IsPostflop { get; set; } = false;
    public List<string> PreflopHands { get; set; } = [];
    public FlopFilterOptions FlopFilter { get; set; } = new();
}
