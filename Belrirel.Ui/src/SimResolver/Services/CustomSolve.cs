using Belrirel.Ui.Features.SimBrowser.Solving;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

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
    (string Oop, string Ip)? PlayerNames = null,
    IReadOnlyList<AbsolutePosition>? TableSeats = null)
{
    public bool IsFlopSolve => StartStreet == Street.Flop && ApiRootNodeId is not null;

    /// <summary>
    /// Follows Continues back to the first solve of the chain.
    /// </summary>
    public CustomSolve LineRoot => Continues?.LineRoot ?? this;

    public string LineBaseNodeId => LineRoot.BaseNodeId;

    /// <summary>When the solve finished and whether it finished online; null while it runs.</summary>
    public DateTime? CompletedOn { get; init; }
    public bool? CompletedHasInternet { get; init; }

    /// <summary>The pack a locally solved line was written into; null for a cloud solve.</summary>
    public CustomSolvePack? RootSolve { get; init; }

    /// <summary>The solves of the line, from its first to this one.</summary>
    public IReadOnlyList<CustomSolve> ResolveChain => [.. Continues?.ResolveChain ?? [], this];

    /// <summary>The betting actions leading to the solve's base node.</summary>
    public string BasePanelBettingHistory => NodeId.ExtractBettingAction(BaseNodeId);

    /// <summary>Whether the node lies on the line a local pack manages (a solve with no pack manages none).</summary>
    public bool IsManagedPath(string? packInfoset, string nodeId) => packInfoset is not null && IsAtOrBelow(nodeId, BaseNodeId);

    public static bool IsAtOrBelowPath(string bettingPath, string ancestorBettingPath) => IsAtOrBelow(bettingPath, ancestorBettingPath);

    public SimResolverSetup NamedSetup =>
        PlayerNames is not { } names
            ? Setup
            : Setup with { Players = Setup.Players.Select(player => player with
            {
                Position = player.IsOutOfPosition ? names.Oop : names.Ip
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

/// <summary>Where a locally solved line sits on disk: the pack's folder, and the infoset folder inside it.</summary>
public sealed record CustomSolvePack(string ParentPackPath, string InfosetDir, string PackInfoset);
