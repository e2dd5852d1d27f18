using Belrirel.Core.Drills;
using Poker;
using Poker.Enums;

namespace Belrirel.Api.Contracts.Drills;

// Request for creating or updating a drill configuration
public sealed record class CreateDrillConfigurationRequest
{
    // Optional client-generated ID for deterministic creation (same ID used on server)
    public Guid? ClientConfigId { get; set; }

    // User-defined name for this configuration
    public required string Name { get; set; }

    // Which sim library to draw from
    public required Guid SimLibraryId { get; set; }

    // Optional filters
    public List<Guid> PokerSimIds { get; set; }

    // Required if IsPostflop is false (preflop mode)
    // Specific preflop node path identifier (e.g., "r2_f_f", "r2_c_r7_a_oop")
    public string ForcedNodeId { get; set; }
    /// <summary>
    /// Nullable so either position can be left out of the body, in which case it stays null.
    /// </summary>
    public AbsolutePosition? HeroPosition { get; set; }
    public AbsolutePosition? VillainPosition { get; set; }

    // Where the drill ends
    public DrillEndPoint EndPoint { get; set; }

    // Required if IsPostflop is true (postflop mode)
    public bool IsPostflop { get; set; }
    /// <summary>
    /// If the body omits this or flopFilter, the initial value stays; an explicit JSON null
    /// replaces it with null.
    /// </summary>
    public List<string> PreflopHands { get; set; } = new List<string>();
    /// <summary>
    /// Allows every hand category and board texture by default. A flopFilter sent by the client
    /// replaces this whole instance, so its omitted fields take FlopFilterOptions' own defaults.
    /// </summary>
    public FlopFilterOptions FlopFilter { get; set; } = new FlopFilterOptions
    {
        AllowedFlops = new()
        {
            HandCategory.Air,
            HandCategory.Bluff,
            HandCategory.Weak,
            HandCategory.Showdown,
            HandCategory.Value,
            HandCategory.Strong,
            HandCategory.Nuts
        },
        AllowPairedBoards = true,
        AllowRainbowBoards = true,
        AllowTwoToneBoards = true,
        AllowMonotoneBoards = true,
        AllFlopHands = true
    };
}
