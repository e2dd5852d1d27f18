using Poker.Enums;

namespace Belrirel.Ui.Features.SimResolver.Services;

public sealed record CustomSolve(
    Guid SolveId,
    Street StartStreet,
    string BaseNodeId,
    Guid SourcePokerSimId,
    string Board,
    SimResolverSetup Setup,
    CustomSolve? Continues = null,
    string? ApiRootNodeId = null,
    string? Label = null,
    (string Ip, string Oop)? PlayerNames = null,
    IReadOnlyList<AbsolutePosition>? TableSeats = null)
{
    public bool IsFlopSolve => StartStreet == Street.Flop && ApiRootNodeId is not null;

    /// <summary>
    /// Follows Continues back to the first solve of the chain.
    /// </summary>
    public CustomSolve LineRoot => Continues?.LineRoot ?? this;

    public string LineBaseNodeId => LineRoot.BaseNodeId;

    public SimResolverSetup NamedSetup =>
        PlayerNames is not { } names
            ? Setup
            : Setup with { Players = Setup.Players.Select(player => player with
            {
                Position = player.IsOutOfPosition ? names.Ip : names.Oop
            }).ToList() };

    public CustomSolve SeatedAt(IReadOnlyList<AbsolutePosition> table, SolveSeats seats) =>
        this with
        {
            Setup = Setup with { Players = Setup.Players.Select(player => player with
            {
                Position = (player.IsOutOfPosition ? seats.Oop : seats.Ip).ToString()
            }).ToList() },
            PlayerNames = seats.PlayerNames,
            TableSeats = table
        };

    /// <summary>
    /// Swaps the BaseNodeId prefix for ApiRootNodeId, so nodeId must begin with BaseNodeId. With
    /// base "r:0:c" and API root "r:0", "r:0:c:b50" maps to "r:0:b50".
    /// </summary>
    public string ToApiNodeId(string nodeId) =>
        (ApiRootNodeId ?? throw new InvalidOperationException("The solve has no tree on the API.")) +
        nodeId[BaseNodeId.Length..];

    /// <summary>
    /// The appended ":" stops "r:0:c1" from counting as below "r:0:c".
    /// </summary>
    public static bool IsAtOrBelow(string nodeId, string ancestorNodeId) =>
        nodeId == ancestorNodeId || nodeId.StartsWith(ancestorNodeId + ":");
}
