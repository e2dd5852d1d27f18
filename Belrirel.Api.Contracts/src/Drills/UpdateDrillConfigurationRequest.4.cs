/*
 * Carries the settings for creating or updating a drill configuration. Its fields and defaults
 * match the settings in DrillConfigurationDto, without the id, client id, timestamps and deletion
 * flag.
 */
using Belrirel.Core.Drills;
using Poker.Enums;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Create or update request for a drill configuration.
/// </summary>
public class UpdateDrillConfigurationRequest
{
    public Guid SimLibraryId { get; set; }
    public AbsolutePosition? HeroPosition { get; set; }
    public AbsolutePosition? VillainPosition { get; set; }

    public DrillEndPoint EndPoint { get; set; }
    public string Name { get; set; } = "";
    public List<Guid> PokerSimIds { get; set; } = [];
    public bool IsPostflop { get; set; }
    public string ForcedNodeId { get; set; } = "r:0";
    public List<string> PreflopHands { get; set; } = [];

    public FlopFilterOptions FlopFilter { get; set; } = new();
}
