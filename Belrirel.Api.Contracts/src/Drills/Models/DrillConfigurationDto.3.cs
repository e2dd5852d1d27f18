/*
 * Shape of one drill configuration as the API returns it, with the same settings fields as the
 * update request plus an id, timestamps, a soft-delete flag and an optional client-side config id.
 * The lists start empty and FlopFilter starts as a new instance, so none are null by default.
 */
namespace Belrirel.Api.Contracts.Drills.Models
{
    public class DrillConfigurationDto
    {
        public Guid Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime UpdatedOn { get; set; }
        public bool IsDeleted { get; set; }
        public Guid? ClientConfigId { get; set; }
        public string Name { get; set; } = "";
        public Guid SimLibraryId { get; set; }
        public List<Guid> PokerSimIds { get; set; } = new();
        public string ForcedNodeId { get; set; } = "r:0";
        public Poker.Enums.AbsolutePosition? HeroPosition { get; set; }
        public Poker.Enums.AbsolutePosition? VillainPosition { get; set; }
        public Belrirel.Core.Drills.DrillEndPoint EndPoint { get; set; }
        public bool IsPostflop { get; set; }
        public List<string> PreflopHands { get; set; } = new();
        public Belrirel.Core.Drills.FlopFilterOptions FlopFilter { get; set; } = new();
    }
}
