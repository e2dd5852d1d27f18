/*
 * Carries one drill configuration over the API; the generated JSON context writes its properties
 * in declaration order, and sends ClientConfigId and both positions through nullable type metadata
 * so that unset values can be written.
 */
using Belrirel.Core.Drills;
using Poker.Enums;

namespace Belrirel.Api.Contracts.Drills.Models;

public sealed class DrillConfigurationDto
{
    public string Id { get; set; } = string.Empty;
    public DateTimeOffset CreatedOn { get; set; }
    public DateTimeOffset UpdatedOn { get; set; }
    public bool IsDeleted { get; set; }

    public Guid? ClientConfigId { get; set; }
    /// <summary>
    /// The defaults give a new DTO a set name, empty sim and hand lists, a preflop end point and a
    /// fresh filter object.
    /// </summary>
    public string Name { get; set; } = DrillConstants.UNTITLED;
    public string SimLibraryId { get; set; } = string.Empty;
    public List<Guid> PokerSimIds { get; set; } = [];
    public string? ForcedNodeId { get; set; }

    public AbsolutePosition? HeroPosition { get; set; }
    public AbsolutePosition? VillainPosition { get; set; }

    public DrillEndPoint EndPoint { get; set; } = DrillEndPoint.Preflop;

    public bool IsPostflop { get; set; }
    public List<string> PreflopHands { get; set; } = [];
    public FlopFilterOptions FlopFilter { get; set; } = new();
}
