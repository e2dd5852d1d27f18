/*
 * Shapes a drill configuration as the API returns it. It holds identity, timestamp and deletion
 * fields, followed by the same settings and defaults that UpdateDrillConfigurationRequest accepts.
 */
using Belrirel.Core.Drills;
using Poker.Enums;

namespace Belrirel.Api.Contracts.Drills.Models;

/// <summary>
/// Drill configuration DTO returned by the API.
/// </summary>
public partial class DrillConfigurationDto
{
    public Guid Id { get; set; }
    public Guid? ClientConfigId { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public bool IsDeleted { get; set; }

    public Guid SimLibraryId { get; set; }
    public AbsolutePosition? HeroPosition { get; set; }
    public AbsolutePosition? VillainPosition { get; set; }

    public DrillEndPoint EndPoint { get; set; }
    public string Name { get; set; } = "";
    /// <summary>
    /// Holds several sim ids, and the PokerSimId filter on the configuration list matches a
    /// configuration when its list contains that id.
    /// </summary>
    public List<Guid> PokerSimIds { get; set; } = [];
    public bool IsPostflop { get; set; }
    public string ForcedNodeId { get; set; } = "r:0";
    public List<string> PreflopHands { get; set; } = [];

    public FlopFilterOptions FlopFilter { get; set; } = new();
}
