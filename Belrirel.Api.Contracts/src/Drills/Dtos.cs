/*
 * Request and response contracts for the drill API. They cover a paged, optionally filtered list
 * of drill configurations, an update body answered with creation and update timestamps, the
 * outcome of each submitted hand, and season leaderboard trend values.
 */
namespace Belrirel.Api.Contracts.Drills
{
    /// <summary>
    /// ScoreDelta, RankDelta and DeltaReason are nullable, so each can be absent while Score and
    /// Rank are always present, and DeltaWindowDays and DaysElapsed are sent alongside them.
    /// </summary>
    public record GetLeaderboardSeasonTrendsResponse(float Score, int Rank, float? ScoreDelta, int? RankDelta, DeltaUnavailableReason? DeltaReason, int DeltaWindowDays, int DaysElapsed);
    public class ListDrillConfigurationsRequest
    {
        /// <summary>
        /// These members are bound from the query string; Page defaults to 0 and PageSize to 50
        /// when not set.
        /// </summary>
        [FastEndpoints.QueryParam]
        public int Page { get; set; }
        [FastEndpoints.QueryParam]
        public int PageSize { get; set; } = 50;
        /// <summary>
        /// Both filters are nullable, so leaving one out of the query leaves it null.
        /// </summary>
        [FastEndpoints.QueryParam]
        public Guid? SimLibraryId { get; set; }
        [FastEndpoints.QueryParam]
        public Guid? PokerSimId { get; set; }
    }
    public class ListDrillConfigurationsResponse
    {
        public int Page { get; set; }
        public int PageCount { get; set; }
        public int TotalResultCount { get; set; }
        /// <summary>
        /// Items starts as an empty list rather than null.
        /// </summary>
        public List<Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto> Items { get; set; } = new();
    }
    /// <summary>
    /// Returns the client's hand id alongside the server's hand id, plus the submit outcome.
    /// </summary>
    public record SubmittedDrillHand(Guid ClientHandId, Guid ServerHandId, DrillHandSubmitOutcome Outcome);
    public class UpdateDrillConfigurationRequest
    {
        public string Name { get; set; } = "";
        public Guid SimLibraryId { get; set; }
        public List<Guid> PokerSimIds { get; set; } = new();
        /// <summary>
        /// The "r:0" default applies when the body omits this field.
        /// </summary>
        public string ForcedNodeId { get; set; } = "r:0";
        public Poker.Enums.AbsolutePosition? HeroPosition { get; set; }
        public Poker.Enums.AbsolutePosition? VillainPosition { get; set; }
        public Belrirel.Core.Drills.DrillEndPoint EndPoint { get; set; }
        public bool IsPostflop { get; set; }
        public List<string> PreflopHands { get; set; } = new();
        public Belrirel.Core.Drills.FlopFilterOptions FlopFilter { get; set; } = new();
    }
    public record UpdateDrillConfigurationResponse(DateTime CreatedOn, DateTime UpdatedOn);
}
