using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.SimResolver;

/// <summary>
/// A resolve the user has confirmed and is ready to run: the spot, its ranges, and the
/// settings.
/// </summary>
public sealed record SimResolverSetup(
    string SourceName,
    Guid SourcePokerSimId,
    string DealNodeId,
    Street StartStreet,
    string Board,
    double Pot,
    double EffectiveStack,
    IReadOnlyList<SimResolverPlayerSetup> Players,
    SimResolverAdvancedSettings Advanced)
{
    // The cards the spot was played on.
    public string PlayedBoard => string.Join("", NodeId.GetBoardCards(DealNodeId));

    /// <summary>
    /// Compares characters, not cards: BoardLength counts two characters per card.
    /// </summary>
    public bool IsBoardComplete => Board.Length == BoardLength(StartStreet);

    /// <summary>True when the spot starts at the tree's root node.</summary>
    public bool IsNewSpot => DealNodeId == "r:0";

    /// <summary>
    /// The tree node the backend resolves from: the start street's deal node plus the
    /// dealt cards.
    /// </summary>
    public string BaseNodeId => DealNodeId + ":" + Board[PlayedBoard.Length..];

    /// <summary>
    /// Flop 6 means three two-character cards; every street not listed expects an empty board.
    /// </summary>
    public static int BoardLength(Street street) => street switch
    {
        Street.Flop => 6,
        Street.Turn => 8,
        Street.River => 10,
        _ => 0,
    };
}
